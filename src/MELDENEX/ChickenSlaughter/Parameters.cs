using MELDENEX.ChickenSlaughter;
using UnityEngine.UI;
using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    /// <summary>
    /// This script is used to modify or update parameters.
    /// </summary>
    public class Parameters : MonoBehaviour
    {
        // UI Text element that shows the best score.
        public Text m_menuHighScore;

        // Sound toggle.
        public Toggle m_sound;

        // Music toggle.
        public Toggle m_music;

        public delegate void ToggleSound();
        /// <summary>
        /// The AudioMute beside each menu AudioSource listens to it; raised only while one does.
        /// </summary>
        public static event ToggleSound OnSoundToggled;

        public delegate void ToggleMusic();
        public static event ToggleMusic OnMusicToggled;

        /// <summary>
        /// This method is used to update PlayerPrefs values for music and sound (on/off).
        /// </summary>
        void Start()
        {
            // Initialize sound state.
            if (PlayerPrefs.GetInt("Sound") == 0 && !this.m_sound.isOn)
            {
                // Changing isOn may fire the toggle's change event, which can call SoundControl.
                this.m_sound.isOn = true;
            }
            else if (PlayerPrefs.GetInt("Sound") == 1 && this.m_sound.isOn)
            {
                this.m_sound.isOn = false;
            }

            // Initialize music state.
            if (PlayerPrefs.GetInt("Music") == 0 && !this.m_music.isOn)
            {
                this.m_music.isOn = true;
            }
            else if (PlayerPrefs.GetInt("Music") == 1 && this.m_music.isOn)
            {
                this.m_music.isOn = false;
            }
        }

        /// <summary>
        /// This method is called when the user toggle sound on/off.
        /// </summary>
        public void SoundControl()
        {
            // On is stored as 0, the opposite of the usual boolean convention.
            if (this.m_sound.isOn)
            {
                PlayerPrefs.SetInt("Sound", 0);
            }
            else
            {
                PlayerPrefs.SetInt("Sound", 1);
            }

            if (OnSoundToggled != null)
            {
                OnSoundToggled();
            }
        }

        /// <summary>
        /// This method is called when the user toggle music on/off.
        /// </summary>
        public void MusicControl()
        {
            if (this.m_music.isOn)
            {
                PlayerPrefs.SetInt("Music", 0);
            }
            else
            {
                PlayerPrefs.SetInt("Music", 1);
            }

            if (OnMusicToggled != null)
            {
                OnMusicToggled();
            }
        }

        /// <summary>
        /// This method is called when the used reset his informations.
        /// </summary>
        public void ResetHighScore()
        {
            // Resets the displayed and stored high score together with the saved kill count.
            this.m_menuHighScore.text = "0";
            PlayerPrefs.SetFloat("HighScore", 0f);
            PlayerPrefs.SetInt("KilledFowl", 0);
        }
    }
}
