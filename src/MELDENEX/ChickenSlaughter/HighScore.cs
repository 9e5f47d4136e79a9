/*
 * Shows the best survival time, with two decimals, on this object's Text and the best kill count
 * on m_txtFowls, both read from PlayerPrefs. SetTexts can be called again to refresh them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MELDENEX.ChickenSlaughter
{
    public class HighScore : MonoBehaviour
    {
        public Text m_txtFowls;
        private void Start()
        {
            SetTexts();
        }

        public void SetTexts()
        {
            GetComponent<Text>().text = "HIGH SCORE: " + PlayerPrefs.GetFloat("HighScore").ToString("F2");
            m_txtFowls.text = PlayerPrefs.GetInt("KilledFowl").ToString();

        }
    }
}
