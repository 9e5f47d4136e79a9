/*
 * Each time it is enabled, sets a constant force equal to negated gravity plus an upward term
 * picked between m_minGravity and m_maxGravity. It also clears linear velocity and gives a random
 * spin vector of length at most 1.
 */
using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(ConstantForce))]
    public class FallingChick : MonoBehaviour
    {
        public float m_minGravity;
        public float m_maxGravity;

        private Rigidbody m_rigidbody;
        private ConstantForce m_force;

        private void Awake()
        {
            m_rigidbody = GetComponent<Rigidbody>();
            m_force = GetComponent<ConstantForce>();
        }

        private void OnEnable()
        {
            m_force.force = -Physics.gravity + Random.Range(m_maxGravity, m_minGravity) * Vector3.up;
            m_rigidbody.velocity = Vector3.zero;
            m_rigidbody.angularVelocity = Random.insideUnitSphere;
        }
    }
}
