/*
 * After a random delay that starts in OnEnable, replaces this object with a pooled instance of one
 * of its weighted destinies. The new object takes this object's position, and its rigidbody
 * velocity is set to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MELDENEX.ChickenSlaughter;

namespace MELDENEX.ChickenSlaughter
{
    public class Morph : MonoBehaviour
    {
        [System.Serializable]
        public class Destiny
        {
            public GameObject m_into;
            public int m_weight = 1;
        }

        public Destiny[] m_destinies;

        public bool m_randomizeRotation;

        public float m_minDelay = 2;
        public float m_maxDelay = 5;

        void OnEnable()
        {
            StartCoroutine(StartMorph());
        }

        IEnumerator StartMorph()
        {
            yield return new WaitForSeconds(Random.Range(m_minDelay, m_maxDelay));

            GameObject destiny = null;

            if (m_destinies.Length == 1)
                destiny = m_destinies[0].m_into;
            else
            {
                // Each index is added weight times, and at least once. For example, weights {3,1}
                // give [0,0,0,1], so destiny 0 is picked with a chance of 3 in 4.
                List<int> probabilities = new List<int>(m_destinies.Length);
                for (int i = 0; i < m_destinies.Length; i++)
                    for (int j = 0; j < Mathf.Max(1, m_destinies[i].m_weight); j++)
                        probabilities.Add(i);

                destiny = m_destinies[probabilities[Random.Range(0, probabilities.Count)]].m_into;
            }

            gameObject.Kill();

            // When m_randomizeRotation is set, only the yaw is random. The spawned prefab needs a
            // Rigidbody.
            GameObject go = Pool.InstantiateFromPool(destiny, transform.position, m_randomizeRotation ? Quaternion.Euler(0, Random.value * 360, 0) : transform.rotation);
            go.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        }
    }
}
