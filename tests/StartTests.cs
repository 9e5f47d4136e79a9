/*
 * Plays the start program as a user would: Program.Main reads typed commands from a string placed
 * on Console.In. Its printed output is captured, and the PLAYERPREFS environment variable points
 * to a temporary file. Console streams, the variable and the file are restored or deleted even if
 * Main throws.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start, played from typed commands as a user would.
    /// </summary>
    public class StartTests : SceneTest
    {
        static string Play(string commands)
        {
            string path = Path.GetTempFileName();
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter printed = new StringWriter();
            Environment.SetEnvironmentVariable("PLAYERPREFS", path);
            Console.SetIn(new StringReader(commands));
            Console.SetOut(printed);
            try { Program.Main(new string[0]); }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
                Environment.SetEnvironmentVariable("PLAYERPREFS", null);
                File.Delete(path);
            }
            return printed.ToString();
        }

        [Fact]
        public void ClickTakesTheNthButtonOfTheNameSoALockedCharacterChangesNothingAndAnUnlockedOneIsPlayed()
        {
            PlayerPrefs.SetInt("TotalScore", 12);
            // A TotalScore of 12 leaves the third clone button locked, so the prefs line still
            // shows Character unset. A fourth button does not exist, and clicking the second
            // button stores Character 1.
            string printed = Play("frames 1\nclick Play\nframes 2\nclick CharacterButton(Clone) 3\nclick CharacterButton(Clone) 4\n"
                + "prefs\nclick CharacterButton(Clone) 2\nclick PlayRound\nframes 1\nshow (Clone)\n");
            Assert.Contains("no active button named CharacterButton(Clone) 4", printed);
            Assert.Contains("TotalScore=12 Character=-", printed);
            Assert.Contains("  Viking(Clone), ", printed);
            Assert.Equal(1, PlayerPrefs.GetInt("Character"));
        }
    }
}
