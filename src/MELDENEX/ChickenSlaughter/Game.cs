/*
 * Runs play sessions. Start begins loading scene 0 in the background without activating it and
 * shows character selection. RestartGame calls Kill on every pooled object, then StartGame spawns
 * the saved character, creates a banner ad and resets counters and timers. While m_endTime is not
 * positive, Update spawns eggs inside m_eggSpawnArea at an interval that shrinks along m_popCurve,
 * capped by m_maxFowl. PlayerTouched freezes the clock, saves scores and shows game over;
 * BackToMenu lets the menu scene activate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

namespace MELDENEX.ChickenSlaughter
{
    public class Game : SingletonBehaviour<Game>
    {
        public CharacterItemList m_characterDatas;
        public GameObject m_playerLightAttackZonePrefab;
        public GameObject m_playerSpinningAttackZonePrefab;
        public GameObject m_playerShieldZonePrefab;
        public Vector3 m_playerSpawn;

        [TooltipAttribute("Vitesse de deplacement du personnage")]
        public float m_playerSpeed = 20;

        [TooltipAttribute("cadence d'attaque minimum du personnage")]
        public float m_playerAttackSpeed = 1f;

        [TooltipAttribute("duree de chargement de la super attaque")]
        public float m_playerSpinAttackLoadDuration = 1.5f;

        [TooltipAttribute("temps avant que le fx de super attaque ne commence a apparaitre")]
        public float m_playerLoadingFxDelay = .3f;

        [TooltipAttribute("duree de vie du collider de l'attaque simple, doit rester inferieur a m_playerAttackSpeed")]
        public float m_playerLightAttackDuration = .4f;

        [TooltipAttribute("duree de vie du collider de la super attaque")]
        public float m_playerSpinningAttackDuration = 1f;

        [TooltipAttribute("Vitesse de deplacement du personnage pendant blocage")]
        public float m_playerBlockSpeed = 1;

        [TooltipAttribute("duree de vie du bouclier charge au maximum")]
        public float m_playerShieldMaxDuration = 4f;

        [TooltipAttribute("distance du collider du bouclier par rapport au personnage")]
        public float m_playerShieldFarPos = .1f;

        [TooltipAttribute("smooth de la rotation du personnage")]
        public float m_playerRotationDamping = 25;

        [TooltipAttribute("force de projection des attaques simples")]
        public float m_weaponHitForce = 200;

        [TooltipAttribute("force de projection des super attaques")]
        public float m_superWeaponHitForce = 200;

        [TooltipAttribute("force de projection du bouclier")]
        public float m_shieldHitForce = 200;

        [TooltipAttribute("duree d'etourdissement des ennemis frappes par le bouclier")]
        public float m_stunHitDuration = 4;

        public GameObject m_eggPrefab;

        public Bounds m_eggSpawnArea;

        [TooltipAttribute("delais de depart entre 2 apparitions d'ennemis")]
        public float m_startPopDelay = 2f;

        [TooltipAttribute("delais final entre 2 apparitions d'ennemis")]
        public float m_finalPopDelay = .5f;

        [TooltipAttribute("duree de jeu avant d'atteindre la m_finalPopDelay")]
        public float m_gameDuration = 60f;

        public int m_maxFowl;
        public string m_adUnitAndroid;
        public string m_adUnitIOS;

        public AnimationCurve m_popCurve;

        public List<AudioClip> m_playerQuickAttackSounds;
        public AudioClip m_playerSpiningSound;
        public AudioSource m_enemyHitAudioSource;
        public List<AudioClip> m_enemyHitSound;
        public List<AudioClip> m_shieldHitSound;

        [HideInInspector]
        public GameObject playerCharacter;

        /// <summary>
        /// m_endTime is also the run-state flag: StartGame sets -1 while playing and PlayerTouched
        /// sets the stop time. Any positive value blocks spawning, kill counting and further
        /// touches.
        /// </summary>
        private float m_startTime;
        private float m_endTime;

        private int m_spawnedEggs;
        /// <summary>
        /// Fowl currently alive from this spawner, checked against m_maxFowl; FowlKilled decrements
        /// it.
        /// </summary>
        private int m_livingFowl;
        private int m_killedFowl;

        private float m_nextSpawn;

        private GoogleMobileAds.Api.BannerView m_banner;

        private string adUnit;

        /// <summary>
        /// Pending load of scene 0, held back until BackToMenu allows activation.
        /// </summary>
        private AsyncOperation async;

        public float gameTime
        {
            get
            {
                // While playing this is the time since start; after a touch it stays at end minus
                // start, e.g. start 10 s and end 42.5 s give 32.5.
                return (m_endTime > 0 ? m_endTime : Time.time) - m_startTime;
            }
        }

        public int killed
        {
            get
            {
                return m_killedFowl;
            }
        }


        private void Start()
        {

            StartCoroutine(LoadMenuScene());

            adUnit = m_adUnitAndroid;

            // A positive end time keeps Update from spawning until StartGame sets it to -1.
            m_endTime = 1;

            UIManager.instance.ShowCharacterSelection();
        }

        IEnumerator LoadMenuScene()
        {
           
            async = SceneManager.LoadSceneAsync(0);
            // The scene loads but does not switch while activation is off, so the yield waits
            // until BackToMenu enables it.
            async.allowSceneActivation = false;
           
            yield return async;
        }

        private void Update()
        {
            // No spawn at the fowl cap or after the run has ended.
            if (m_livingFowl >= m_maxFowl || m_endTime > 0)
                return;

            if (Time.time > m_nextSpawn)
            {
                // Random x and z within the bounds, at the bounds' centre height.
                Vector3 spawn = new Vector3(UnityEngine.Random.Range(m_eggSpawnArea.min.x, (m_eggSpawnArea.max.x)), m_eggSpawnArea.center.y, UnityEngine.Random.Range(m_eggSpawnArea.min.z, m_eggSpawnArea.max.z));

                Pool.InstantiateFromPool(m_eggPrefab, spawn, Quaternion.identity);

                m_spawnedEggs++;
                m_livingFowl++;

                // The curve input is the fraction of m_gameDuration elapsed since start.
                float per = m_popCurve.Evaluate((Time.time - m_startTime) / m_gameDuration);

                // Delay = start - per × (start - final); e.g. per 0.5 with 2 and 0.5 gives 1.25 s,
                // and per 1 gives the final delay.
                m_nextSpawn = Time.time + (-(per) * (m_startPopDelay - m_finalPopDelay) + m_startPopDelay);
            }
        }

        /// <summary>
        /// Ignored once the run has ended; only fowl flagged m_incrementScore raise the kill count.
        /// </summary>
        public void FowlKilled(Killable fowl)
        {
            if (m_endTime > 0)
                return;

            m_livingFowl--;

            if (fowl.m_incrementScore)
                m_killedFowl++;
        }

        public void PlayerTouched()
        {
            if (m_endTime > 0)
                return;

            // Setting the end time first freezes gameTime for the best-time check and makes later
            // calls return early.
            m_endTime = Time.time;

            // Save score
            PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("TotalScore", 0) + m_killedFowl);

            // Kills are added to the lifetime TotalScore that unlocks characters; survival time
            // and kill count are kept only when they beat the stored best.
            if (gameTime > PlayerPrefs.GetFloat("HighScore"))
            {
                PlayerPrefs.SetFloat("HighScore", gameTime);
            }

            if (m_killedFowl > PlayerPrefs.GetInt("KilledFowl"))
            {
                PlayerPrefs.SetInt("KilledFowl", m_killedFowl);
            }

            // Writes PlayerPrefs to disk immediately.
            PlayerPrefs.Save();

            Destroy(playerCharacter);
            UIManager.instance.GameOver();
            // The banner from StartGame was hidden when it loaded and is shown here with the game
            // over screen.
            m_banner.Show();

        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(m_playerSpawn, .5f);

            Gizmos.color = Color.magenta;
            Gizmos.DrawWireCube(m_eggSpawnArea.center, m_eggSpawnArea.size);
        }

        public void RestartGame()
        {
            if (m_banner != null)
                m_banner.Destroy();
            ClearGame();
           
        }

        public void BackToMenu()
        {
            if (m_banner != null)
                m_banner.Destroy();
            // Lets the menu scene load started in Start complete and replace this scene.
            async.allowSceneActivation = true;

        }

        private void OnAdLoaded(object sender, EventArgs e)
        {
            m_banner.Hide();
        }

        private void ClearGame()
        {
            // Calls Kill on every object in every pool configuration before the next run starts.
            for (int i = 0; i < AutoSingletonBehaviour<Pool>.Instance.m_configurations.Count; i++)
            {
                foreach (GameObject gobj in AutoSingletonBehaviour<Pool>.Instance.m_configurations[i].pool)
                {
                    gobj.Kill();
                }
            }

            StartGame();
        }

        private void StartGame()
        {
            // Each run creates a new top banner; RestartGame and BackToMenu destroy the previous
            // one.
            m_banner = new GoogleMobileAds.Api.BannerView(adUnit, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top);

            m_banner.OnAdLoaded += OnAdLoaded;

            // create empty ad request
            m_banner.LoadAd(new GoogleMobileAds.Api.AdRequest.Builder().Build());

            // Spawns the prefab for the saved character index at m_playerSpawn, then initialises
            // its PlayerController.
            playerCharacter = Instantiate(m_characterDatas.m_characters[PlayerPrefs.GetInt("Character")].m_characterInGamePrefab, m_playerSpawn, Quaternion.identity);
            playerCharacter.GetComponent<PlayerController>().InitCharacter();

            m_killedFowl = 0;
            m_livingFowl = 0;
            m_spawnedEggs = 0;

            m_startTime = Time.time;
            m_endTime = -1;

            // The first egg appears m_startPopDelay after the start.
            m_nextSpawn = Time.time + m_startPopDelay;
        }
    }
}
