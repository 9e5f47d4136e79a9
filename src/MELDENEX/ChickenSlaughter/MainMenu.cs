using MELDENEX.ChickenSlaughter.Constants;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MELDENEX.ChickenSlaughter;
using UnityEngine.SceneManagement;

namespace MELDENEX.ChickenSlaughter
{
    /// <summary>
    /// This script is used to manage the main menu slides.
    /// Coroutine to manage the transition duration, and curve.
    /// </summary>
    public class MainMenu : MonoBehaviour
    {
        /// <summary>
        /// Set by the first MainMenu to wake; later copies destroy their own game object.
        /// </summary>
        public static MainMenu instance = null;                                 //Static instance of MainMenu which allows it to be accessed by any other script.

        // Slides list.
        public Transform[] m_slideArray;

        // Transition time.
        public float m_transitionTime = 7f;

        // Curve managing transition value over time.
        public AnimationCurve m_slideCurve;

        private bool m_isSliding;
        private int m_currentSlideID;

        // Legal content.
        public GameObject m_legalsGo;

        public GameObject m_inputParamBtn;

        /// <summary>
        /// This method is used to set up the singleton and to hide every slide but the first one.
        /// </summary>
        void Awake()
        {
            if (instance == null)       //Check if instance already exists
            {
                instance = this;        //if not, set instance to this
            }
            else if (instance != this)      //If instance already exists and it's not this:
            {
                // The slide setup below still runs for the copy being destroyed in this frame.
                Destroy(gameObject);    //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a MainMenu.
            }

            // Activate only the first panel (principal).
            for (int i = 1; i < m_slideArray.Length; i++)
            {
                m_slideArray[i].gameObject.SetActive(false);
            }
        }

        void Start()
        {
            // Loads scene index 1 in the background but holds its activation until GoToPlay.
            StartCoroutine(LoadGameScene());

            m_legalsGo.SetActive(false);
            m_inputParamBtn.SetActive(false);
        }

        AsyncOperation async;

        IEnumerator LoadGameScene()
        {
            async = SceneManager.LoadSceneAsync(1);
            // With activation off, loading stops at 90 percent and the scene waits to be
            // activated.
            async.allowSceneActivation = false;
            yield return async;
        }

        public void GoToPlay()
        {
            // Must only be called after Start has created the load operation.
            async.allowSceneActivation = true;
        }

        public void SwitchLegalsVisibility()
        {
            this.m_legalsGo.SetActive(!this.m_legalsGo.activeSelf);
        }

        #region Transition

        /// <summary>
        /// Method binded to the button called, transmitting the pageID to the point where the panel transition
        /// must aim to.
        /// </summary>
        /// <param name="slideId">Target slide id.</param>
        public void GoToSlide(int slideId)
        {
            // Requests made during a slide are dropped, not queued.
            if (!m_isSliding)
            {
                StartCoroutine(GoToSlideCouroutine(slideId));
            }
        }

        /// <summary>
        /// This routine is used to define the direction and the offset for both currently displayed
        /// panel and target panel. At the end of the routine, CurrentPanel becomes the target panel.
        /// </summary>
        /// <param name="nextSlideID">Target slide id.</param>
        /// <returns></returns>
        IEnumerator GoToSlideCouroutine(int nextSlideID)
        {
            var initialPosition = this.m_slideArray[m_currentSlideID].transform.localPosition;
            var currentSlideInitialPosX = initialPosition.x;

            m_isSliding = true;

            var timer = 0f;
            var timerEnd = m_transitionTime;
            var curvedValue = 0f;
            var direction = 1;

            // Lower slide ids come in from the left, higher ids from the right.
            if (nextSlideID < m_currentSlideID)
            {
                direction = -1;
            }

            // The next slide starts one screen width beside the current one, e.g. at x 1920 when
            // the current slide is at 0 on a 1920 wide screen.
            this.m_slideArray[nextSlideID].transform.localPosition = new Vector3(currentSlideInitialPosX + direction * Screen.currentResolution.width, this.m_slideArray[m_currentSlideID].transform.localPosition.y, 0);
            this.m_slideArray[nextSlideID].gameObject.SetActive(true);

            var nextSlidePositionInit = this.m_slideArray[nextSlideID].transform.localPosition;
            var nextSlideStartX = nextSlidePositionInit.x;

            while (timer < timerEnd)
            {
                timer += Time.deltaTime;

                if (timer > timerEnd)
                {
                    timer = timerEnd;
                }

                curvedValue = this.m_slideCurve.Evaluate(timer / timerEnd);
                // Both slides move by the same curved offset, so the gap between them stays one
                // screen width.
                this.m_slideArray[m_currentSlideID].transform.localPosition = new Vector3(currentSlideInitialPosX - direction * Screen.currentResolution.width * curvedValue, this.m_slideArray[m_currentSlideID].transform.localPosition.y, 0);
                this.m_slideArray[nextSlideID].transform.localPosition = new Vector3(nextSlideStartX - direction * Screen.currentResolution.width * curvedValue, this.m_slideArray[m_currentSlideID].transform.localPosition.y, 0);

                yield return null;
            }

            // The old slide is hidden only when the move has ended, so both stay visible while
            // sliding.
            this.m_isSliding = false;
            this.m_slideArray[m_currentSlideID].gameObject.SetActive(false);
            this.m_currentSlideID = nextSlideID;
        }

        #endregion
    }
}
