/*
 * Gives an enemy hit points and its reactions to weapons, shields and the dead zone. A weapon
 * trigger pushes it, flashes its renderers, plays a hit sound and removes one life. At zero life,
 * or on entering the dead zone, it reports itself to Game.FowlKilled and then calls Kill on its
 * GameObject. A shield collision stuns it for Game's stun duration and pushes it with a spin.
 * Awake reads shared clips, forces and the hit AudioSource from the Game singleton. OnEnable
 * resets life and stun, and starts a looping ambient sound chain.
 */
using MELDENEX.ChickenSlaughter;
using MELDENEX.ChickenSlaughter.Constants;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    [DisallowMultipleComponent]
    public class Killable : MonoBehaviour
    {
        /// <summary>
        /// Initial life value, decremented when target receives a hit.
        /// </summary>
        public int m_life;

        /// <summary>
        /// Must increase the score when this one is killed, applies when the target
        /// is a chicken.
        /// </summary>
        public bool m_incrementScore;

        /// <summary>
        /// The fx to spawn when this object receives a hit.
        /// </summary>
        public GameObject m_hitFX;

        /// <summary>
        /// The fx to spawn when shield hit the chicken.
        /// </summary>
        public ParticleSystem m_stunFx;

        /// <summary>
        /// Base time value for blinking effect, when target receives a hit.
        /// </summary>
        public float m_blinkTime = 1f;

        // Cache
        private Rigidbody m_rigidbody;
        /// <summary>
        /// Gathered from this object and all its children, so the blink reaches every visible part.
        /// </summary>
        private Renderer[] m_renderers;

        /// <summary>
        /// Set by a shield hit and cleared by StunRoutine. While it is set, further shield hits are
        /// ignored.
        /// </summary>
        [HideInInspector]
        public bool m_isStuned;

        // States
        private int m_currentLife;

        // Properties shared between the killable items, to not create one for each renderer
        private MaterialPropertyBlock m_props;

        //Sound
        private AudioSource m_hitAudioSource;
        /// <summary>
        /// Plays this enemy's ambient sounds. Hit sounds go through Game's single shared source, so
        /// a new hit on any enemy replaces the clip of the previous one.
        /// </summary>
        private AudioSource m_audioSource;

        public List<AudioClip> m_enemySounds;
        /// <summary>
        /// Bounds in seconds for the pause between ambient clips, measured from the start of each
        /// clip.
        /// </summary>
        public float soundMinDelay;
        public float soundMaxDelay;

        /// <summary>
        /// PlayRandomHitSound indexes these lists without checking their count, so each one needs
        /// at least one clip.
        /// </summary>
        List<AudioClip> m_hitSounds = null;
        List<AudioClip> m_ShieldSounds = null;

        #region Unity callbacks

        void Awake()
        {
            // Push and OnTriggerEnter use this body without a null check, so the object needs a
            // Rigidbody.
            this.m_rigidbody = GetComponent<Rigidbody>();
            this.m_renderers = GetComponentsInChildren<Renderer>();

            this.m_audioSource = GetComponent<AudioSource>();

            // One block is shared by all the renderers, so a single SetFloat followed by
            // SetPropertyBlock updates them all.
            this.m_props = new MaterialPropertyBlock();

            // Game's instance must already exist when this Awake runs.
            m_ShieldSounds = SingletonBehaviour<Game>.Instance.m_shieldHitSound;
            m_hitSounds = SingletonBehaviour<Game>.Instance.m_enemyHitSound;
            m_hitAudioSource = SingletonBehaviour<Game>.Instance.m_enemyHitAudioSource;
        }

        /// <summary>
        /// Runs on every activation, so a re-enabled object starts again with full life, not
        /// stunned and not blinking.
        /// </summary>
        void OnEnable()
        {
            this.m_isStuned = false;
            this.m_currentLife = this.m_life;
            this.SetBlink(false);
            this.PlayRandomSound();
        }

        void OnCollisionEnter(Collision collision)
        {
            // The stun flag blocks repeat shield hits until StunRoutine has finished.
            if (collision.gameObject.tag == "Shield" && !m_isStuned)
            {
                this.PlayRandomHitSound(m_ShieldSounds);
                this.m_isStuned = true;

                if (this.m_stunFx)
                {
                    this.m_stunFx.Play();
                }

                StartCoroutine(StunRoutine());

                // The push comes from the shield's position and adds spin around the vertical
                // axis.
                this.Push(collision.transform.position, SingletonBehaviour<Game>.Instance.m_shieldHitForce, true);
            }
        }

        /// <summary>
        /// Adds the frame time each frame until it reaches m_stunHitDuration. For example, 0.5 s at
        /// 60 FPS takes about 30 frames. It then stops the stun effect and clears the flag.
        /// </summary>
        private IEnumerator StunRoutine()
        {
            var timer = 0f;
            var timerEnd = SingletonBehaviour<Game>.Instance.m_stunHitDuration;

            while (timer < timerEnd)
            {
                timer += Time.deltaTime;

                if (timer > timerEnd)
                {
                    timer = timerEnd;
                }

                yield return null;
            }

            if (this.m_stunFx)
            {
                this.m_stunFx.Stop();
            }

            this.m_isStuned = false;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Weapon" || other.gameObject.tag == "SuperWeapon")
            {
                // A body that was floating without gravity starts to fall once it has been hit.
                if (!this.m_rigidbody.useGravity)
                {
                    this.m_rigidbody.useGravity = true;
                }

                var forceInit = 0f;

                if (other.gameObject.tag == "Weapon")
                {
                    forceInit = SingletonBehaviour<Game>.Instance.m_weaponHitForce;
                }
                else
                {
                    forceInit = SingletonBehaviour<Game>.Instance.m_superWeaponHitForce;
                }

                this.Push(other.transform.position, forceInit);
                this.SpawnFX();
                StartCoroutine(this.Blink());
                this.PlayRandomHitSound(m_hitSounds);

                // With m_life = 3 the third hit kills. With m_life at 0 or below, the first hit
                // kills, because the test is less than 1.
                this.m_currentLife -= 1;

                if (this.m_currentLife < 1)
                {
                    SingletonBehaviour<Game>.Instance.FowlKilled(this);
                    gameObject.Kill();
                }
            }
            else if (other.gameObject.tag == "DeadZone")
            {
                // The dead zone kills at once, whatever life is left, with no push or hit sound.
                this.SpawnFX();
                SingletonBehaviour<Game>.Instance.FowlKilled(this);
                gameObject.Kill();
            }
        }

        private void Push(Vector3 pusherPosition, float forceScale, bool addTorque = false)
        {
            // Only the horizontal part is kept, then Vector3.up is added. For example, a pusher at
            // (0,0,0) and this at (3,5,4) give (0.6,0,0.8), so the force is
            // (0.6,1,0.8)·forceScale. If both share the same x and z, Normalize returns zero and
            // the push goes straight up.
            var physicsDirection = (this.transform.position - pusherPosition);

            physicsDirection.y = 0f;
            physicsDirection.Normalize();

            this.m_rigidbody.AddForce((physicsDirection + Vector3.up) * forceScale, ForceMode.Impulse);

            if (addTorque)
            {
                m_rigidbody.AddTorque(Vector3.up * forceScale, ForceMode.Impulse);
            }
        }

        #endregion

        private void SpawnFX()
        {
            if (this.m_hitFX == null) return;

            // The effect appears one unit above the pivot and uses the prefab's own rotation.
            var fxOrigin = this.transform.position + Vector3.up;

            AutoSingletonBehaviour<FX>.Instance.LaunchFX(this.m_hitFX, fxOrigin, this.m_hitFX.transform.rotation);
        }

        private IEnumerator Blink()
        {
            this.SetBlink(true);
            yield return new WaitForSeconds(this.m_blinkTime);
            this.SetBlink(false);
        }

        private void SetBlink(bool enable)
        {
            if (this.m_props == null) return;
            // 1 turns the shader's blink on and 0 turns it off.
            this.m_props.SetFloat(ShaderProperties.Blink, enable ? 1f : 0f);

            foreach (Renderer r in this.m_renderers)
            {
                r.SetPropertyBlock(this.m_props);
            }
        }

        void PlayRandomHitSound(List<AudioClip> possibilities)
        {
            // The integer Random.Range excludes its maximum, so the index runs from 0 to Count-1.
            int id = Random.Range(0, possibilities.Count);

            m_hitAudioSource.clip = possibilities[id];
            m_hitAudioSource.Play();
        }

        /// <summary>
        /// With no clips, nothing plays and no loop starts. Otherwise each clip schedules the next
        /// one through WaitForSound. The chain ends when the coroutines stop, as they do on
        /// deactivation.
        /// </summary>
        void PlayRandomSound()
        {
            if (m_enemySounds.Count > 0)
            {
                var index = Random.Range(0, m_enemySounds.Count);

                this.m_audioSource.clip = m_enemySounds[index];
                this.m_audioSource.Play();

                StartCoroutine(WaitForSound());
            }
        }

        IEnumerator WaitForSound()
        {
            var delay = Random.Range(soundMinDelay, soundMaxDelay);
            yield return new WaitForSeconds(delay);

            this.PlayRandomSound();
        }
    }
}
