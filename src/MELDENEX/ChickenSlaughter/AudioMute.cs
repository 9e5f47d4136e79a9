using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    /// <summary>
    /// Mutes the AudioSource beside it while its setting ("Music" or "Sound") is off, and follows
    /// the toggles that Parameters raises.
    /// </summary>
    public class AudioMute : MonoBehaviour
    {
        // On for a music source, off for a sound source.
        public bool m_music;

        private AudioSource m_audioSource;

        private void OnEnable()
        {
            m_audioSource = GetComponent<AudioSource>();

            if (m_music)
            {
                Parameters.OnMusicToggled += Apply;
            }
            else
            {
                Parameters.OnSoundToggled += Apply;
            }

            Apply();
        }

        private void OnDisable()
        {
            Parameters.OnMusicToggled -= Apply;
            Parameters.OnSoundToggled -= Apply;
        }

        /// <summary>
        /// The setting stores 1 for off.
        /// </summary>
        private void Apply()
        {
            m_audioSource.mute = PlayerPrefs.GetInt(m_music ? "Music" : "Sound") == 1;
        }
    }
}
