using MELDENEX.ChickenSlaughter;
using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    /// <summary>
    /// This script is used to plays sound after menu selection.
    /// </summary>
    public class MenuAudio : MonoBehaviour
    {
        // Source audio used to plays sounds.
        public AudioSource m_audioSource;

        // Clip sound for validate button.
        public AudioClip m_validateClip;

        // Clip sound for launch game button.
        public AudioClip m_launchGameClip;

        /// <summary>
        /// This method is used to plays sound when the user validate.
        /// </summary>
        public void ValidateSound()
        {
            // Turning loop off stops a looping clip set earlier from repeating the click.
            this.m_audioSource.clip = this.m_validateClip;
            this.m_audioSource.loop = false;
            this.m_audioSource.Play();
        }

        /// <summary>
        /// This method is used to plays sound when the user launch the game.
        /// </summary>
        public void LaunchGameSound()
        {
            this.m_audioSource.clip = this.m_launchGameClip;
            this.m_audioSource.loop = false;
            this.m_audioSource.Play();
        }
    }
}
