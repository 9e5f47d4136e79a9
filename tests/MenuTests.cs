/*
 * Tests that drive the menu scene, build index 0, through the SceneTest helpers. Each test loads
 * the scene, clicks buttons, flips toggles, taps keys or calls slide methods directly. It then
 * advances the engine by whole frames, because slides, audio and nugget spawning only change as
 * frames pass. Finally it checks active objects, positions, AudioSource mute and loop flags,
 * PlayerPrefs entries and label texts.
 */
using System.Collections.Generic;
using System.Linq;
using MELDENEX.ChickenSlaughter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : SceneTest
    {
        [Fact]
        public void SlidesMoveDropRequestsWhileSlidingAndPlayLoadsTheGame()
        {
            Load(0);
            Transform main = Get<Transform>("Main");
            Assert.False(Get<MainMenu>("Canvas").m_inputParamBtn.activeSelf);
            Assert.False(GameObject.Find("Legals"));

            // One frame after Options is clicked, the panel is mid-slide, so its x lies strictly
            // between 0 and 1920.
            Click("Options");
            Engine.Frame();
            Transform options = Get<Parameters>("Options").transform;
            Assert.True(options.localPosition.x > 0f && options.localPosition.x < 1920f);
            // This back click arrives while the slide is still moving and is dropped. After 30
            // frames Options has settled at x 0 and is still the shown slide, and Main stays
            // inactive.
            Click("BackFromOptions");
            Engine.Frames(30);
            Assert.Equal(0f, options.localPosition.x, 3);
            Assert.False(main.gameObject.activeSelf);
            Assert.True(options.gameObject.activeSelf);

            // Now that the slide has settled, the same button is taken and returns to the main
            // slide.
            Click("BackFromOptions");
            Engine.Frames(30);
            Click("LegalsButton");
            Assert.True(GameObject.Find("Legals"));
            Click("LegalsButton");
            Assert.False(GameObject.Find("Legals"));

            Click("Play");
            Engine.Frame();
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Object.FindObjectOfType<Game>());
        }

        [Fact]
        public void SoundAndMusicTogglesStoreAndMuteTheirSourcesAndResetClearsScores()
        {
            // Non-zero scores are saved before loading, so the Reset click later has something to
            // clear.
            PlayerPrefs.SetFloat("HighScore", 9f);
            PlayerPrefs.SetInt("KilledFowl", 4);
            Load(0);
            AudioSource sound = Get<AudioSource>("MenuAudio"), music = Get<AudioSource>("Music");
            Click("Options");
            Engine.Frames(30);

            // A stored 1 means muted. Turning Sound on mutes only the menu sound source and leaves
            // the music source alone.
            Toggle("Sound");
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.True(sound.mute);
            Assert.False(music.mute);
            Toggle("Music");
            Assert.Equal(1, PlayerPrefs.GetInt("Music"));
            Assert.True(music.mute);
            // The second flip of Sound stores 0 and unmutes its source again.
            Toggle("Sound");
            Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
            Assert.False(sound.mute);

            Click("Reset");
            Assert.Equal("0", Text("MenuHighScore"));
            Assert.Equal(0f, PlayerPrefs.GetFloat("HighScore"));
            Assert.Equal(0, PlayerPrefs.GetInt("KilledFowl"));

            // With no AudioMute listening, the toggles still store their settings and throw nothing.
            sound.gameObject.SetActive(false);
            music.gameObject.SetActive(false);
            // Sound flips from 0 to 1 and Music from 1 to 0, so the stored values prove that both
            // handlers still ran.
            Toggle("Sound");
            Toggle("Music");
            Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
            Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        }

        [Fact]
        public void SavedSettingsSetTheTogglesAndMuteTheGameSources()
        {
            // Only Sound is saved as muted. The unsaved Music setting shows as an on toggle, so a
            // toggle's isOn is the inverse of its stored value.
            PlayerPrefs.SetInt("Sound", 1);
            Load(0);
            Get<MainMenu>("Canvas").GoToSlide(1);
            Engine.Frames(30);
            Assert.False(Get<Toggle>("Sound").isOn);
            Assert.True(Get<Toggle>("Music").isOn);

            // The saved Sound setting also mutes sources created in the game scene, both the
            // player's and a pooled chicken's, while Music stays audible.
            PlayerController player = StartRound();
            Assert.True(player.GetComponent<AudioSource>().mute);
            Assert.True(Spawn("Chicken", new Vector3(5f, .5f, 5f)).GetComponent<AudioSource>().mute);
            Assert.False(Get<AudioSource>("Music").mute);
        }

        [Fact]
        public void ControlKeysShowDefaultsOrSavedKeysAndTakeTheNextKeyPressed()
        {
            // Up is saved as W, so its label shows W while the other five keys show their
            // defaults.
            PlayerPrefs.SetInt("Up", (int)KeyCode.W);
            Load(0);
            Get<MainMenu>("Canvas").GoToSlide(2);
            Engine.Frames(30);
            string[] labels = { "LeftKey", "RightKey", "UpKey", "DownKey", "AttackKey", "BlockKey" };
            Assert.Equal(new[] { "LeftArrow", "RightArrow", "W", "DownArrow", "LeftControl", "LeftAlt" }, labels.Select(Text).ToArray());

            // Clicking a key label opens Popup. The next tapped key is stored as its int KeyCode
            // under "Left" and closes the popup, so a later tap of B changes nothing.
            Click("LeftKey");
            Assert.True(GameObject.Find("Popup"));
            Tap(KeyCode.A);
            Assert.Equal("A", Text("LeftKey"));
            Assert.Equal((int)KeyCode.A, PlayerPrefs.GetInt("Left"));
            Assert.False(GameObject.Find("Popup"));
            Tap(KeyCode.B);
            Assert.Equal("A", Text("LeftKey"));
        }

        [Fact]
        public void HighScoreTextsShowTheSavedTimeAndKills()
        {
            PlayerPrefs.SetFloat("HighScore", 12.5f);
            PlayerPrefs.SetInt("KilledFowl", 7);
            Load(0);
            // The saved time 12.5 is printed with two decimals, as 12.50.
            Assert.Equal("HIGH SCORE: 12.50", Text("HighScore"));
            Assert.Equal("7", Text("BestFowls"));
        }

        [Fact]
        public void MenuButtonsPlayTheirClipOnceWithoutLoop()
        {
            Load(0);
            AudioSource source = Get<AudioSource>("MenuAudio");
            // Loop is forced on first, to show that the click turns it off.
            source.loop = true;
            Click("Options");
            Assert.Equal("Validate", source.clip.name);
            Assert.False(source.loop);
            Assert.True(source.isPlaying);
            // After 60 frames the Validate clip has stopped, which a looping source would not do.
            Engine.Frames(60);
            Assert.False(source.isPlaying);
            Click("BackFromOptions");
            Engine.Frames(30);
            source.loop = true;
            Click("Play");
            Assert.Equal("LaunchGame", source.clip.name);
            Assert.False(source.loop);
            Assert.True(source.isPlaying);
        }

        [Fact]
        public void NuggetsStayUnderTheirCountAndThoseOutOfViewBelowAreReused()
        {
            Load(0);
            NuggetsEngine engine = Get<NuggetsEngine>("Nuggets");
            MeshRenderer[] nuggets = engine.GetComponentsInChildren<MeshRenderer>(true);
            // The pool holds exactly m_maxCount nuggets as children, and only one of them is
            // active right after loading.
            Assert.Equal(engine.m_maxCount, nuggets.Length);
            Assert.Equal(1, nuggets.Count(n => n.gameObject.activeSelf));

            HashSet<MeshRenderer> active = new HashSet<MeshRenderer>(nuggets.Where(n => n.gameObject.activeSelf));
            Dictionary<MeshRenderer, Vector3> below = new Dictionary<MeshRenderer, Vector3>();
            // spawns counts every activation, including the one already active, and hidden counts
            // every deactivation seen across the 300 frames.
            int spawns = active.Count, hidden = 0;
            for (int frame = 0; frame < 300; frame++)
            {
                Engine.Frame();
                foreach (MeshRenderer n in nuggets)
                {
                    bool on = n.gameObject.activeSelf;
                    if (on && active.Add(n)) spawns++;
                    if (!on && active.Remove(n)) hidden++;
                    // The camera at z -10 sees down to y -5.8 at z 0: a nugget spawned fully below
                    // that is hidden in the next frame.
                    Vector3 last;
                    Assert.False(on && below.TryGetValue(n, out last) && last == n.transform.position);
                    // A nugget that is active below y -7.5 is remembered with its position. If it
                    // is still active at the same spot in the next frame, the assert above fails.
                    if (on && n.transform.position.y < -7.5f) below[n] = n.transform.position;
                    else below.Remove(n);
                }
                Assert.True(active.Count <= engine.m_maxCount);
            }
            Assert.True(hidden > 0);
            Assert.True(spawns > engine.m_maxCount);
            // At most one spawn can happen per m_interval of simulated time, plus the first one.
            Assert.InRange(spawns, 6, 300 * Time.deltaTime / engine.m_interval + 1);
        }
    }
}
