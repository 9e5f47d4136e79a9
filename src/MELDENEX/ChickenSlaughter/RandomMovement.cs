/*
 * Wanders an object by translating it forward at m_speed. At random intervals it turns by a random
 * yaw within ±m_maxRotationAngle, and all of this is paused while its Killable reports it stunned.
 */
namespace MELDENEX.ChickenSlaughter
{
	using UnityEngine;
	using MELDENEX;

	public class RandomMovement : MonoBehaviour
	{
		public float m_speed = 2.0f;
		public float m_maxRotationAngle = 90.0f;
		public float m_minRotationDelay = 2.0f;
		public float m_maxRotationDelay = 3.0f;
		public float m_collideBarrierBackAngle = 45.0f;

		private Transform m_transform;
		private float m_nextRotationTime;
		private Killable m_killableRef;

		void Awake()
		{
			m_transform = transform;
		}

		void OnEnable()
		{
			m_killableRef = GetComponent<Killable>();
			// Runs on every enable, so re-enabled objects fetch Killable again and schedule a
			// fresh first turn.
			m_nextRotationTime = Time.time + Random.Range(m_minRotationDelay, m_maxRotationDelay);
		}

		// Update is called once per frame
		void Update()
		{
			if (m_killableRef.m_isStuned == false)
			{
				if (Time.time > m_nextRotationTime)
				{
					m_transform.Rotate(Vector3.up, Random.Range(-m_maxRotationAngle, m_maxRotationAngle));
					m_nextRotationTime = Time.time + Random.Range (m_minRotationDelay, m_maxRotationDelay);
				}

				// Translate is in local space, so the object always moves along its current
				// facing.
				m_transform.Translate(Vector3.forward * m_speed * Time.deltaTime);
			}
		}

		void OnCollisionEnter(Collision collision)
		{
			if (collision.gameObject.tag == "Barriers")
			{
				// Turns it roughly around: with a back angle of 45 the yaw is random in
				// 157.5°–202.5°. The turn timer restarts so a random turn does not follow at once.
				m_transform.Rotate(Vector3.up, Random.Range(180.0f - m_collideBarrierBackAngle * 0.5f, 180.0f + m_collideBarrierBackAngle * 0.5f));
				m_nextRotationTime = Time.time + Random.Range (m_minRotationDelay, m_maxRotationDelay);
			}
		}
	}
}
