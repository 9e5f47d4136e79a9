/*
 * Moves an enemy toward the player on each physics step. It turns its forward axis toward the
 * player by at most m_rotationSpeed degrees per second, then moves forward at m_flySpeed. Movement
 * pauses while the attached Killable is stunned, and nothing happens when Game has no player. The
 * legacy Animation plays only while this component is enabled, so toggling it also starts and
 * stops the animation.
 */
using UnityEngine;
using MELDENEX.ChickenSlaughter.Constants;

namespace MELDENEX.ChickenSlaughter
{
    [RequireComponent(typeof(Rigidbody))]
    public class ChasePlayer : MonoBehaviour
    {
        public float m_halfHeight;
        public float m_groundSpeed = 2f;
        public float m_rotationSpeed = 200f;

        public float m_startFlyDistance = 3f;
        public float m_flySpeed = 2.2f;
        public float m_flyHeight = .7f;
        public float m_flyTime = 1f;
        public float m_flyRecoveryTime = 1f;

        private Transform m_transform;
        private Killable m_killableRef;
        private Animation m_animation;

        private void Awake()
        {
            m_transform = transform;
            m_animation = GetComponent<Animation>();
        }

        private void OnEnable()
        {
            if (m_animation != null)
                m_animation.Play();

            // Killable is fetched on each enable; FixedUpdate reads it without a null check, so
            // the object needs one.
            m_killableRef = GetComponent<Killable>();

        }

        private void OnDisable()
        {
            if (m_animation != null)
                m_animation.Stop();
        }

        private void FixedUpdate()
        {
            if (Game.Instance.playerCharacter != null)
            {
                Vector3 directionToPlayer = Game.Instance.playerCharacter.transform.position - m_transform.position;

                if (!m_killableRef.m_isStuned)
                {
                    // Degrees per second become radians per step, e.g. 200°/s at a 0.02 s step
                    // turns at most 4°; a magnitude delta of 0 keeps the unit length of forward.
                    Vector3 orientation = Vector3.RotateTowards(m_transform.forward, directionToPlayer, m_rotationSpeed * Mathf.Deg2Rad * Time.deltaTime, 0);
                    float speed = m_flySpeed;

                    m_transform.rotation = Quaternion.LookRotation(orientation, Vector3.up);
                    // Translate works in local space by default, so Vector3.forward follows the
                    // new facing.
                    m_transform.Translate(Vector3.forward * speed * Time.deltaTime);
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            // Draws the point m_halfHeight below the pivot in the editor.
            Gizmos.DrawSphere(transform.position + Vector3.down * m_halfHeight, .1f);
        }
    }
}
