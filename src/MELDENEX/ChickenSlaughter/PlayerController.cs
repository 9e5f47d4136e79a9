/*
 * Drives the player character each frame. It reads the cross-platform axes and the Attack and
 * Block buttons, and moves the CharacterController along its facing. It also runs quick and
 * charged spinning attacks, and a shield that drains while held and refills otherwise.
 * InitCharacter must run before the first Update, because Update uses the controller, animator,
 * shield slider and FX modules that InitCharacter sets up. Attack timing is shared between the
 * button handlers and Update's FX logic through m_attackStartTime and m_attackLoading. m_canAttack
 * is cleared when an attack starts and set again by AttackSpeedRoutine after m_playerAttackSpeed
 * seconds.
 */
namespace MELDENEX.ChickenSlaughter
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using MELDENEX;
	using MELDENEX.ChickenSlaughter.Constants;
	using UnityEngine.UI;
	using UnitySampleAssets.CrossPlatformInput;

	public class PlayerController : MonoBehaviour
	{
		private Transform m_transform;
		private CharacterController m_controller;
		private Animator m_anim;
		
		/// <summary>
		/// Enabled only while an AttackRoutine is running.
		/// </summary>
		public TrailRenderer m_swordTrail;
		private Collider m_lightAttackColl;
		private Collider m_spinningAttackColl;
		private Collider m_shieldColl;

		public ParticleSystem m_spinningAttackLoadedFXPrefab;
		/// <summary>
		/// Emission module of the instance created in InitCharacter; toggling its enabled flag
		/// starts and stops emission without destroying the particle object.
		/// </summary>
		private ParticleSystem.EmissionModule m_spinningAttackLoadedFX;
		public ParticleSystem m_spinningAttackLoadingFXPrefab;
		private ParticleSystem.EmissionModule m_spinningAttackLoadingFX;
		/// <summary>
		/// Height above the player's pivot at which both spin-charge FX instances are placed.
		/// </summary>
		public float m_fxDecalY;

		private AudioSource m_characterAudioSource;
		private List<AudioClip> m_quickAttackSounds;
		private AudioClip m_spinningAttackSound;
		
		/// <summary>
		/// Current move speed, swapped between m_playerSpeed and m_playerBlockSpeed by Block and
		/// StopBlock.
		/// </summary>
		private float m_speed;
		/// <summary>
		/// Set on every Attack press; with m_attackLoading (true while the button is held) it
		/// measures how long the attack has been charged.
		/// </summary>
		private float m_attackStartTime;
		private bool m_attackLoading;
		
		/// <summary>
		/// Remaining shield time in seconds, kept between 0 and m_playerShieldMaxDuration.
		/// </summary>
		private float m_shieldHealth;
		private bool m_isBlocking;
		private bool m_canAttack = true;
		/// <summary>
		/// False after the shield is fully drained, and true again only once it has refilled to the
		/// maximum.
		/// </summary>
		private bool m_canBlock = true;
		private Slider m_shieldBarSlider;
		
		float h;
		float v;
		
		bool leftUp;
		bool rightUp;
		bool upUp;
		bool downUp;
		
		KeyCode upKey;
		KeyCode downKey;
		KeyCode leftKey;
		KeyCode rightKey;
		KeyCode attackKey;
		KeyCode blockKey;
		
		// Use this for initialization
		void Start()
		{
			leftUp = true;
			rightUp = true;
			upUp = true;
			downUp = true;
			m_spinningAttackSound = Game.Instance.m_playerSpiningSound;
			m_quickAttackSounds = Game.Instance.m_playerQuickAttackSounds;
			m_characterAudioSource = GetComponent<AudioSource>();
			// Clips are assigned per attack, so looping is turned off and each sound plays once.
			m_characterAudioSource.loop = false;
		}

		public void InitCharacter()
		{
			m_transform = transform;
			m_controller = GetComponent<CharacterController> ();
			m_anim = GetComponent<Animator> ();
			
			// The shield bar's range is the shield duration in seconds, and it starts full.
			m_shieldBarSlider = UIManager.instance.m_shieldBar.GetComponent<Slider>();
			m_shieldBarSlider.maxValue = Game.Instance.m_playerShieldMaxDuration;
			m_shieldBarSlider.value = m_shieldBarSlider.maxValue;

			GameObject shieldObject = GameObject.Instantiate (Game.Instance.m_playerShieldZonePrefab);
			m_shieldColl = shieldObject.GetComponent<Collider>();
			// The zone is parented before it is positioned, so the world-space offset set next
			// becomes a fixed local offset that then follows the player's turning.
			shieldObject.transform.parent = transform;
			// The zone is raised by half its collider height and pushed m_playerShieldFarPos along
			// world z from the pivot.
			shieldObject.transform.position = new Vector3(m_transform.position.x, m_transform.position.y + m_shieldColl.bounds.size.y * 0.5f, m_transform.position.z + Game.Instance.m_playerShieldFarPos);
			m_shieldColl.enabled = false;
			
			GameObject lightAttackObject = GameObject.Instantiate (Game.Instance.m_playerLightAttackZonePrefab);
			m_lightAttackColl = lightAttackObject.GetComponent<Collider>();
			lightAttackObject.transform.parent = transform;
			// The light-attack zone is moved forward by half its depth, so it reaches from the
			// player's position to the front.
			lightAttackObject.transform.position = new Vector3(m_transform.position.x, m_transform.position.y + m_lightAttackColl.bounds.size.y * 0.5f, m_transform.position.z + m_lightAttackColl.bounds.size.z * 0.5f);
			m_lightAttackColl.enabled = false;
			
			GameObject spinningAttackObject = GameObject.Instantiate (Game.Instance.m_playerSpinningAttackZonePrefab);
			m_spinningAttackColl = spinningAttackObject.GetComponent<Collider>();
			spinningAttackObject.transform.parent = transform;
			// The spinning zone is centred on the player, so it hits all around.
			spinningAttackObject.transform.position = new Vector3(m_transform.position.x, m_transform.position.y, m_transform.position.z);
			m_spinningAttackColl.enabled = false;
			
			ParticleSystem loadedFX = Instantiate(m_spinningAttackLoadedFXPrefab);
			loadedFX.transform.SetParent(transform);
			loadedFX.transform.position = new Vector3(m_transform.position.x, m_transform.position.y + m_fxDecalY, m_transform.position.z);
			m_spinningAttackLoadedFX = loadedFX.emission;
			m_spinningAttackLoadedFX.enabled = false;

			ParticleSystem loadingFX = Instantiate(m_spinningAttackLoadingFXPrefab);
			loadingFX.transform.SetParent(transform);
			loadingFX.transform.position = new Vector3(m_transform.position.x, m_transform.position.y + m_fxDecalY, m_transform.position.z);
			m_spinningAttackLoadingFX = loadingFX.emission;
			m_spinningAttackLoadingFX.enabled = false;

			m_shieldHealth = Game.Instance.m_playerShieldMaxDuration;
			m_speed = Game.Instance.m_playerSpeed;
			m_swordTrail.enabled = false;
			// Animator layer 1 is given full weight from the start.
			m_anim.SetLayerWeight(1, 1.0f);
		}
		
		// Update is called once per frame
		void Update()
		{
			h = CrossPlatformInputManager.GetAxis("Horizontal");
			v = CrossPlatformInputManager.GetAxis("Vertical");
				
			if (CrossPlatformInputManager.GetButtonDown("Attack"))
			{
				AttackButtonDown();
			}
			else if (CrossPlatformInputManager.GetButtonUp("Attack"))
			{
				AttackButtonUp();
			}

			if (CrossPlatformInputManager.GetButtonDown("Block"))
			{
				Block();
			}
			else if (CrossPlatformInputManager.GetButtonUp("Block"))
			{
				StopBlock();
			}

			// Approximately treats tiny axis noise as idle input.
			bool isMoving = !Mathf.Approximately(h, 0.0f) || !Mathf.Approximately(v, 0.0f);
			// Speed does not scale with stick magnitude: h = 0.3 moves as fast as h = 1. The move
			// uses the facing from before this frame's rotation below.
			m_controller.SimpleMove(!isMoving ? Vector3.zero : m_transform.forward * m_speed);
			
			if (isMoving)
			{
				// Atan2(h, v) gives the yaw measured from +z, so h = 1, v = 0 gives 90° (facing
				// +x) and h = 0, v = -1 gives 180°.
				m_transform.eulerAngles = new Vector3(0, Mathf.Atan2(h, v) * Mathf.Rad2Deg, 0);
			}
			
			m_anim.SetBool(AnimationHashes.Run, isMoving);

			// Example with a load duration of 1 s and a loading delay of 0.2 s: held 0.1 s turns
			// both FX off, held 0.5 s shows the loading FX, and held 1.2 s switches to the loaded
			// FX.
			if ((Time.time - m_attackStartTime) > Game.Instance.m_playerSpinAttackLoadDuration && m_attackLoading)
			{
				m_spinningAttackLoadedFX.enabled = true;
				m_spinningAttackLoadingFX.enabled = false;
			}
			else if (m_attackLoading && (Time.time - m_attackStartTime) > Game.Instance.m_playerLoadingFxDelay)
			{
				m_spinningAttackLoadingFX.enabled = true;
			}
			else
			{
				m_spinningAttackLoadingFX.enabled = false;
				m_spinningAttackLoadedFX.enabled = false;
			}

			if (m_isBlocking)
			{
				// Drains one unit per second, so a 3 s maximum allows 3 s of continuous blocking.
				m_shieldHealth -= Time.deltaTime;
				m_shieldBarSlider.value = m_shieldHealth;
				
				if (m_shieldHealth <= 0.0f)
				{
					// StopBlock runs before m_canBlock is cleared, so the animator, speed and
					// shield collider are reset before the lockout starts.
					StopBlock();
					m_canBlock = false;
					UIManager.instance.m_shieldBarImage.color = UIManager.instance.m_shieldDisabledColor;
				}
			}
			else
			{
				if (m_shieldHealth < Game.Instance.m_playerShieldMaxDuration)
				{
					// Refills at the same rate. Mathf.Min clamps it to exactly the maximum, which
					// lets the equality test below succeed.
					m_shieldHealth = Mathf.Min(m_shieldHealth + Time.deltaTime, Game.Instance.m_playerShieldMaxDuration);
					m_shieldBarSlider.value = m_shieldHealth;
				}

				// Blocking is unlocked, and the bar recoloured, only at a completely full shield,
				// not as soon as it starts refilling.
				if (m_shieldHealth == Game.Instance.m_playerShieldMaxDuration && m_canBlock == false)
				{
					UIManager.instance.m_shieldBarImage.color = UIManager.instance.m_shieldAbleColor;
					m_canBlock = true;
				}
			}
		}

		private void SetKeys()
		{
			// Reads saved bindings from PlayerPrefs, defaulting to the arrow keys, LeftControl for
			// attack and LeftAlt for block.
			upKey = (KeyCode)PlayerPrefs.GetInt("Up", (int)KeyCode.UpArrow);
			downKey = (KeyCode)PlayerPrefs.GetInt("Down", (int)KeyCode.DownArrow);
			leftKey = (KeyCode)PlayerPrefs.GetInt("Left", (int)KeyCode.LeftArrow);
			rightKey = (KeyCode)PlayerPrefs.GetInt("Right", (int)KeyCode.RightArrow);
			attackKey = (KeyCode)PlayerPrefs.GetInt("Attack", (int)KeyCode.LeftControl);
			blockKey = (KeyCode)PlayerPrefs.GetInt("Block", (int)KeyCode.LeftAlt);
		}
		
		private void Block()
		{
			// Ignored during the lockout after the shield was drained.
			if (m_canBlock)
			{
				m_anim.SetBool(AnimationHashes.Block, true);
				m_speed = Game.Instance.m_playerBlockSpeed;
				m_shieldColl.enabled = true;
				m_isBlocking = true;
			}
		}
		
		private void StopBlock()
		{
			// A no-op when not blocking, so a Block release after an auto-stop does not reapply
			// the normal speed twice or touch the animator.
			if (m_isBlocking)
			{
				m_anim.SetBool(AnimationHashes.Block, false);
				m_speed = Game.Instance.m_playerSpeed;
				m_shieldColl.enabled = false;
				m_isBlocking = false;
			}
		}
		
		/// <summary>
		/// Starts two independent coroutines: one ends the attack cooldown, the other opens and
		/// closes the hit window. The caller clears m_canAttack.
		/// </summary>
		private void Attack()
		{
			m_anim.SetTrigger(AnimationHashes.Attack);
			StartCoroutine(AttackSpeedRoutine(Game.Instance.m_playerAttackSpeed));
			StartCoroutine(AttackRoutine(Game.Instance.m_playerLightAttackDuration, m_lightAttackColl));
		}
		
		/// <summary>
		/// Fired on release after a full charge. It does not check m_canAttack, so it can follow a
		/// quick attack still cooling down, and it restarts the cooldown.
		/// </summary>
		private void CircularAttack()
		{
			m_characterAudioSource.clip = m_spinningAttackSound;
			m_characterAudioSource.loop = false;
			m_characterAudioSource.Play();
			m_anim.SetTrigger(AnimationHashes.SuperAttack);
			m_canAttack = false;
			StartCoroutine(AttackSpeedRoutine(Game.Instance.m_playerAttackSpeed));
			StartCoroutine(AttackRoutine(Game.Instance.m_playerSpinningAttackDuration, m_spinningAttackColl));
		}
		
		private IEnumerator AttackSpeedRoutine(float duration)
		{
			yield return new WaitForSeconds(duration);
			m_canAttack = true;
		}
		
		/// <summary>
		/// The collider and sword trail are on for exactly `duration` seconds of scaled time.
		/// </summary>
		private IEnumerator AttackRoutine(float duration, Collider attackingColl)
		{
			attackingColl.enabled = true;
			m_swordTrail.enabled = true;
			yield return new WaitForSeconds(duration);
			attackingColl.enabled = false;
			m_swordTrail.enabled = false;
		}
		
		private void AttackButtonDown()
		{
			// Charge timing starts on every press, even during cooldown, so a press that cannot
			// quick-attack can still charge a spin.
			m_attackStartTime = Time.time;
			m_attackLoading = true;
			
			if (m_canAttack)
			{
				Attack();
				PlayRandomAttackSound();
				m_canAttack = false;
			}
		}
		
		private void AttackButtonUp()
		{
			// Example with a 1 s load duration: press at t = 5.0 and release at t = 6.2 gives a
			// spin, while a release at t = 5.8 gives nothing.
			if ((Time.time - m_attackStartTime) > Game.Instance.m_playerSpinAttackLoadDuration && m_attackLoading)
			{
				CircularAttack();
			}

			m_attackLoading = false;
		}

		void OnTriggerEnter(Collider other)
		{
			// Touching a trigger tagged DeadZone reports the hit to Game.
			if (other.gameObject.tag == "DeadZone")
			{
				Game.Instance.PlayerTouched();
			}
		}

		private void PlayRandomAttackSound()
		{
			// The integer Random.Range excludes its upper bound, so the index lies in [0, Count).
			// An empty list makes the lookup throw.
			int index = Random.Range(0, m_quickAttackSounds.Count);
			m_characterAudioSource.clip = m_quickAttackSounds[index];
			m_characterAudioSource.Play();
		}
	}
}
