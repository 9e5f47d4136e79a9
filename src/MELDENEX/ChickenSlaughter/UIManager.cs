using UnityEngine;
using UnityEngine.UI;

namespace MELDENEX.ChickenSlaughter
{
    /// <summary>
    /// This script is used to switch the game scene's panels and to hold the shield bar.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first UIManager to wake; later copies destroy their own game object.
        /// </summary>
        public static UIManager instance = null;

        // Object holding the shield bar's Slider.
        public GameObject m_shieldBar;

        // Image tinted with the shield state.
        public Image m_shieldBarImage;

        public Color m_shieldAbleColor;
        public Color m_shieldDisabledColor;

        // Panel holding the CharacterSlider.
        public GameObject m_characterSelection;
        public CharacterSlider m_characterSlider;

        // Panel shown at game over, with its high score texts.
        public GameObject m_gameOver;
        public HighScore m_gameOverHighScore;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void ShowCharacterSelection()
        {
            m_gameOver.SetActive(false);
            m_characterSelection.SetActive(true);
        }

        /// <summary>
        /// Refreshes the saved scores and lets the slider unlock what the new total reached; the
        /// slider must have been filled already.
        /// </summary>
        public void GameOver()
        {
            m_gameOverHighScore.SetTexts();
            m_characterSlider.UpdateSliderContent();
            m_gameOver.SetActive(true);
        }
    }
}
