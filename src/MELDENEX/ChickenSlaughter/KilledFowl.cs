using MELDENEX.ChickenSlaughter;
using UnityEngine;
using UnityEngine.UI;

namespace MELDENEX.ChickenSlaughter
{
    /// <summary>
    /// This script is used to display the number of killed fowl in game
    /// </summary>
    public class KilledFowl : MonoBehaviour
    {
        // UI Text element that shows the number of killed fowl.
        private Text m_killedFowl;

        /// <summary>
        /// Only the Text element is used; the count comes from the Game every frame.
        /// </summary>
        private bool m_isTotalScore;

        /// <summary>
        /// Used for initialization.
        /// </summary>
        void Awake()
        {
            this.m_killedFowl = GetComponent<Text>();
        }

        /// <summary>
        /// If the used killed a fowl, the element is updated with the current fowl killed score.
        /// </summary>
        void Update()
        {
            // Refreshed every frame, so it always shows the Game's current kill count.
            this.m_killedFowl.text = SingletonBehaviour<Game>.Instance.killed.ToString();
        }

    }
}
