/*
 * Lets the player rebind six controls, stored as KeyCode integers in PlayerPrefs. Start shows the
 * saved keys, or the defaults: the arrows, left control and left alt. UpdateKey receives one of
 * the six labels, opens a popup and starts capture. Update then scans every KeyCode each frame
 * until one is pressed, stores it through SetKey and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MELDENEX.ChickenSlaughter
{
    public class ControlSettings : MonoBehaviour
    {
        public Text m_leftText;
        public Text m_rightText;
        public Text m_upText;
        public Text m_downText;
        public Text m_attackText;
        public Text m_blockText;
        public GameObject m_popup;

        /// <summary>
        /// Label waiting for a new key; null means no capture is in progress.
        /// </summary>
        private Text m_selectedKeyText;

        void Start()
        {
            m_leftText.text = ((KeyCode)PlayerPrefs.GetInt("Left", (int)KeyCode.LeftArrow)).ToString();
            m_rightText.text = ((KeyCode)PlayerPrefs.GetInt("Right", (int)KeyCode.RightArrow)).ToString();
            m_upText.text = ((KeyCode)PlayerPrefs.GetInt("Up", (int)KeyCode.UpArrow)).ToString();
            m_downText.text = ((KeyCode)PlayerPrefs.GetInt("Down", (int)KeyCode.DownArrow)).ToString();
            m_attackText.text = ((KeyCode)PlayerPrefs.GetInt("Attack", (int)KeyCode.LeftControl)).ToString();
            m_blockText.text = ((KeyCode)PlayerPrefs.GetInt("Block", (int)KeyCode.LeftAlt)).ToString();
        }


        public void UpdateKey(Text selectedKeyText)
        {
            m_selectedKeyText = selectedKeyText;
            m_popup.SetActive(true);
        }

        private void Update()
        {
            if (m_selectedKeyText != null)
            {
                // Takes the first KeyCode, in enum order, that went down this frame; break stops
                // after one assignment.
                foreach (KeyCode kcode in System.Enum.GetValues(typeof(KeyCode)))
                {
                    if (Input.GetKeyDown(kcode))
                    {
                        SetKey(m_selectedKeyText, kcode);
                        m_selectedKeyText = null;
                        m_popup.SetActive(false);
                        break;
                    }
                }
            }
        }

        private void SetKey(Text keyText, KeyCode newKey)
        {
            keyText.text = newKey.ToString();
            // The label reference picks the PlayerPrefs key; a label that is none of the six gets
            // new text, but nothing is saved.
            if (keyText == m_leftText)
            {
                PlayerPrefs.SetInt("Left", (int)newKey);
            }
            else if (keyText == m_rightText)
            {
                PlayerPrefs.SetInt("Right", (int)newKey);
            }
            else if (keyText == m_upText)
            {
                PlayerPrefs.SetInt("Up", (int)newKey);
            }
            else if (keyText == m_downText)
            {
                PlayerPrefs.SetInt("Down", (int)newKey);
            }
            else if (keyText == m_attackText)
            {
                PlayerPrefs.SetInt("Attack", (int)newKey);
            }
            else if (keyText == m_blockText)
            {
                PlayerPrefs.SetInt("Block", (int)newKey);
            }

        }
    }
}
