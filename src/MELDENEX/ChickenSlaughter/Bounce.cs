namespace MELDENEX.ChickenSlaughter
{
	using UnityEngine;

	/// <summary>
	/// Hops up and back down above the height the object had when enabled; stunned creatures stay
	/// still. Disabling sets it back on that height.
	/// </summary>
	public class Bounce : MonoBehaviour
	{
		public float m_height = .3f;
		public float m_duration = .4f;

		private Transform m_transform;
		private Killable m_killableRef;
		private float m_groundHeight;
		private float m_time;

		void Awake()
		{
			m_transform = transform;
		}

		void OnEnable()
		{
			m_killableRef = GetComponent<Killable>();
			m_groundHeight = m_transform.position.y;
			m_time = 0f;
		}

		void Update()
		{
			if (m_killableRef.m_isStuned == false)
			{
				m_time += Time.deltaTime;
				SetHeight(m_groundHeight + m_height * Mathf.Abs(Mathf.Sin(Mathf.PI * m_time / m_duration)));
			}
		}

		void OnDisable()
		{
			SetHeight(m_groundHeight);
		}

		private void SetHeight(float height)
		{
			Vector3 position = m_transform.position;
			position.y = height;
			m_transform.position = position;
		}
	}
}
