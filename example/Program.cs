/*
 * Drives the game from a script on standard input. Main fixes the culture, fills in a default
 * PLAYERPREFS value and optionally seeds Random. It then registers the scene builders, loads scene
 * 0, and echoes and runs each non-blank line until input ends, saving preferences last. Run splits
 * a line into a command word and one argument and dispatches to frame stepping, button clicks,
 * toggle flips, key presses, the Show dump or a preference dump. Targets are picked by object
 * name, so the names the scene builders give are what commands refer to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part: loads the menu scene on the engine stand-in and plays it from commands read
    /// on standard input, one a line, until the input ends.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Integer preferences printed by the prefs command, in this order; HighScore is left out
        /// because it is read as a float.
        /// </summary>
        static readonly string[] s_intPrefs = { "Sound", "Music", "KilledFowl", "TotalScore", "Character", "Left", "Right", "Up", "Down", "Attack", "Block" };

        /// <summary>
        /// An optional argument seeds Random, so that a session can be played again.
        /// </summary>
        public static void Main(string[] args)
        {
            // Invariant culture keeps "F2" output and int.Parse using a dot whatever the machine's
            // locale, so transcripts compare equal.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Sets a default only when PLAYERPREFS is unset or empty, so a value from the
            // environment wins.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS")))
                Environment.SetEnvironmentVariable("PLAYERPREFS", "chicken.playerprefs");
            // A non-numeric seed throws here, outside the per-command try, and ends the program
            // before any scene loads.
            if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
            // Scenes.Register records the builder that LoadScene(0) asks for, so it must run
            // first.
            Scenes.Register();
            SceneManager.LoadScene(0);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                // Echoing the trimmed command before its output pairs each result with the line
                // that caused it.
                Console.WriteLine("> " + line.Trim());
                // An exception from one command, such as a bad number or key name, is printed and
                // the next line still runs.
                try
                {
                    Run(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
                }
            }
            // The engine saves the preferences when the application quits.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The Nth active object named NAME with a T, counted from 1 in the order that show lists them.
        /// </summary>
        static GameObject FindWith<T>(string name, int nth = 1) where T : Component
        {
            // ElementAtOrDefault gives null when fewer than nth objects match or when nth is below
            // 1, which callers report as "no active ...".
            return UnityEngine.Object.FindObjectsOfType<T>().Select(c => c.gameObject).Where(go => go.name == name).ElementAtOrDefault(nth - 1);
        }

        static void Run(string line)
        {
            // At most two parts: "click Retry 2" gives "click" and "Retry 2", so names may contain
            // spaces.
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "frames":
                    Engine.Frames(int.Parse(argument));
                    break;
                case "click":
                    // A trailing integer selects among same-named buttons: "Retry 2" means the
                    // second Retry, while "Play" has no space and gets nth 1; a last word that is
                    // not a number stays part of the name.
                    int space = argument.LastIndexOf(' '), nth;
                    if (space < 0 || !int.TryParse(argument.Substring(space + 1), out nth)) { space = argument.Length; nth = 1; }
                    GameObject button = FindWith<Button>(argument.Substring(0, space).TrimEnd(), nth);
                    if (button == null) Console.WriteLine("no active button named " + argument);
                    else Engine.Frame(button.GetComponent<Button>().onClick.Invoke);
                    break;
                case "toggle":
                    GameObject toggle = FindWith<Toggle>(argument);
                    if (toggle == null) Console.WriteLine("no active toggle named " + argument);
                    else Engine.Frame(() => toggle.GetComponent<Toggle>().isOn = !toggle.GetComponent<Toggle>().isOn);
                    break;
                case "press":
                    // Enum.Parse is case-sensitive and throws on an unknown key name; Main prints
                    // that error.
                    Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                    break;
                case "release":
                    Input.Release((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                    break;
                case "show":
                    Show(argument);
                    break;
                case "prefs":
                    // A key never stored prints "-" instead of a default, so missing and zero stay
                    // distinguishable.
                    Console.WriteLine(string.Join(" ", s_intPrefs.Select(k => k + "=" + (PlayerPrefs.HasKey(k) ? PlayerPrefs.GetInt(k).ToString() : "-")))
                        + " HighScore=" + (PlayerPrefs.HasKey("HighScore") ? PlayerPrefs.GetFloat("HighScore").ToString("F2") : "-"));
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }

        static void Show(string filter)
        {
            BannerView banner = BannerView.Last;
            // The banner reads "none" when there is none or the last one was destroyed, otherwise
            // its shown state.
            Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex + ", time " + Time.time.ToString("F2")
                + ", banner " + (banner == null || banner.IsDestroyed ? "none" : banner.IsShown ? "shown" : "hidden"));
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                // Substring match; an empty filter matches every transform, so "show" alone lists
                // everything.
                if (!t.name.Contains(filter)) continue;
                List<string> parts = new List<string> { t.name, t.position.ToString() };
                Text text = t.GetComponent<Text>();
                if (text != null) parts.Add("text \"" + text.text + "\"");
                Toggle toggle = t.GetComponent<Toggle>();
                if (toggle != null) parts.Add("on " + toggle.isOn);
                Slider slider = t.GetComponent<Slider>();
                if (slider != null) parts.Add("value " + slider.value.ToString("F2") + "/" + slider.maxValue.ToString("F2"));
                Image image = t.GetComponent<Image>();
                if (image != null) parts.Add("colour " + image.color);
                AudioSource audio = t.GetComponent<AudioSource>();
                if (audio != null) parts.Add("audio " + (audio.clip != null ? audio.clip.name : "-") + (audio.isPlaying ? " playing" : "") + (audio.mute ? " mute" : ""));
                Animator animator = t.GetComponent<Animator>();
                if (animator != null && animator.lastTrigger != null) parts.Add("trigger " + animator.lastTrigger);
                Console.WriteLine("  " + string.Join(", ", parts));
            }
        }
    }
}
