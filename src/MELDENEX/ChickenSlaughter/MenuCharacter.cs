using MELDENEX.ChickenSlaughter;
using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    /// <summary>
    /// This script is used to rotate menu character.
    /// </summary>
    public class MenuCharacter : MonoBehaviour
    {
        // Rotation rate use when rotate.
        public float m_rotationRate;

        // Rotation rate use when selected.
        public float m_selectRotationRate;

        // Cache
        Transform m_transform;

        // State
        float m_initialRotation;

        bool m_isSelected;
        bool m_doSelection;
        float m_selectionTime;


        /// <summary>
        /// Setting the same value again does nothing, so the selection spin is not restarted.
        /// </summary>
        public bool isSelected
        {
            get { return m_isSelected; }
            set
            {
                if (value == m_isSelected)
                    return;

                m_isSelected = value;
                // Selecting starts the fast spin and records its start time.
                m_doSelection = value;
                m_selectionTime = Time.time;
            }
        }

        /// <summary>
        /// This method is used to initialized private values.
        /// </summary>
        void Awake()
        {
            m_transform = transform;
            // Stored in the -180 to 180 range so it can be compared with the current angle later.
            m_initialRotation = MathfX.NormalizeAngle180(m_transform.eulerAngles.y);
        }

        /// <summary>
        /// It rotates the target over time on y axis.
        /// It takes the framerate into account, so it rotates the same amount of degrees
        /// whether it is at 30 FPS or at 60 FPS.
        /// </summary>
        void Update()
        {
            if (m_isSelected)
            {
                // 360° / 360° per second = 1 second at 360°/s
                m_transform.Rotate(Vector3.up, (m_doSelection ? m_selectRotationRate : m_rotationRate) * Time.deltaTime);
            
                // The fast spin lasts one full turn, e.g. 360 degrees per second gives one second,
                // and then drops to the normal rate.
                if (m_doSelection && (Time.time - m_selectionTime) > (360f / m_selectRotationRate))
                {
                    m_doSelection = false;
                }
            }
            else
            {
                // After deselection the character turns back to its starting angle at the
                // selection rate.
                if (!Mathf.Approximately(MathfX.NormalizeAngle180(m_transform.eulerAngles.y), m_initialRotation))
                {
                    m_transform.rotation = Quaternion.RotateTowards(m_transform.rotation, Quaternion.Euler(0f, m_initialRotation, 0f), m_selectRotationRate * Time.deltaTime);
                }
            }
        }
    }
}
