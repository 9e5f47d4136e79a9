/*
 * Switches a chicken between wandering and chasing by its distance to the player. Within
 * m_chaseDistance, it disables RandomMovement and Bounce and enables ChasePlayer; beyond that
 * distance it reverses this. OnEnable resets the chicken to wandering each time it is enabled.
 */
using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    [RequireComponent(typeof(RandomMovement))]
    [RequireComponent(typeof(Bounce))]
    [RequireComponent(typeof(ChasePlayer))]
    public class ChickenBehaviour : MonoBehaviour
    {

        private Transform m_transform;
        private RandomMovement m_movement;
        private Bounce m_bounce;
        private ChasePlayer m_chase;

        public float m_chaseDistance = 5f;

        private void Awake()
        {
            m_transform = transform;
            m_movement = GetComponent<RandomMovement>();
            m_bounce = GetComponent<Bounce>();
            m_chase = GetComponent<ChasePlayer>();
        }

        private void OnEnable()
        {
            SetChasing(false);
        }

        private void FixedUpdate()
        {
            if (Game.Instance.playerCharacter != null)
            {
                // Squared distances avoid a square root; with the default 5, chasing starts below
                // 25. At exactly the threshold neither branch runs, so the current mode stays.
                float dist = (m_transform.position - Game.Instance.playerCharacter.transform.position).sqrMagnitude;
                if (!m_chase.enabled && dist < m_chaseDistance * m_chaseDistance)
                {
                    SetChasing(true);
                }

                else if (m_chase.enabled && dist > m_chaseDistance * m_chaseDistance)
                {
                    SetChasing(false);
                }
            }
        }

        private void SetChasing(bool chasing)
        {
            m_movement.enabled = !chasing;
            m_bounce.enabled = !chasing;
            m_chase.enabled = chasing;
        }
    }
}
