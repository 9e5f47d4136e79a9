using MELDENEX.ChickenSlaughter;
using UnityEngine;

namespace MELDENEX.ChickenSlaughter
{
    /// <summary>
    /// Menu background that keeps spawning pooled nuggets and hides the ones that have fallen out
    /// of view.
    /// </summary>
    public class NuggetsEngine : MonoBehaviour
    {
        // The camera we do our frustum culling with
        public Camera m_camera;

        // The prefab to instantiate
        public GameObject m_prefab;

        // The number of instances to allocate on start
        public int m_maxCount;

        // The interval (in seconds) to try spawning new chickens
        public float m_interval;

        // Box encapsulating the spawn area (local coords)
        public Bounds m_spawnArea = new Bounds(Vector3.zero, Vector3.one);

        // Our mini pool
        private Renderer[] m_pool;

        // The last time we spawned a chicken
        private float m_lastSpawn;

        // The camera frustum planes cache
        private Plane[] m_cameraPlanes;
        /// <summary>
        /// Entry 2 of Unity's frustum plane array is the bottom plane.
        /// </summary>
        private Plane m_downCameraPlane;

        void Start()
        {
            // Initialize our pool
            this.m_pool = new Renderer[this.m_maxCount];

            // Every pooled object is made once here; none are created or destroyed later.
            for (int i = 0; i < this.m_maxCount; ++i)
            {
                GameObject obj = Instantiate(this.m_prefab);
                obj.transform.parent = this.transform;
                obj.SetActive(false);
                this.m_pool[i] = obj.GetComponent<Renderer>();
            }

            // A first nugget is spawned at once instead of waiting for the interval.
            this.m_lastSpawn = 0;
            PopChicken();

            // cache the camera's frustum geometry planes
            m_cameraPlanes = GeometryUtility.CalculateFrustumPlanes(m_camera);

            // The bottom camera plane, I use this to see if the object is still below the camera
            m_downCameraPlane = m_cameraPlanes[2];
        }

        void Update()
        {
            // Go through living chickens and locate those that are below the camera + still out of view
            foreach (Renderer r in this.m_pool)
            {
                // Skip non-instanciated chickens
                if (!r.gameObject.activeSelf)
                    continue;

                // Avoid complex calculations by just doing some simple math checks first
                if (m_downCameraPlane.GetDistanceToPoint(r.transform.position) < 0)
                {
                    // Okay, so this chicken is actually lower than the camera, that's a good way to start, is it still in view though?
                    if (!GeometryUtility.TestPlanesAABB(m_cameraPlanes, r.bounds))
                    {
                        // We can now safely destroy our poor bird
                        r.gameObject.SetActive(false);
                    }
                }
            }

            // If its time to spawn new chickens, and we have available slots in our pool, spawn one
            if ((Time.time - this.m_lastSpawn) > m_interval)
            {
                // Also runs when the pool is full, which restarts the interval without spawning.
                PopChicken();
            }
        }

        void PopChicken()
        {
            // Find if there is a free chicken in the pool.
            Renderer r = System.Array.Find(this.m_pool, (Renderer item) => !item.gameObject.activeSelf);

            // Found one, how fortunate, just spawn it somewhere in my spawn area :)
            if (r != null)
            {
                // Make up a random position
                Vector3 pos = new Vector3(Random.Range(this.m_spawnArea.min.x, this.m_spawnArea.max.x), Random.Range(this.m_spawnArea.min.y, this.m_spawnArea.max.y), Random.Range(this.m_spawnArea.min.z, this.m_spawnArea.max.z));

                // Transform it into world coords
                pos = this.transform.TransformPoint(pos);

                // And finally, apply everything to our free chicken
                r.gameObject.SetActive(true);
                // Activated before being moved, so it appears at its new random spot within the
                // same frame.
                r.transform.position = pos;
                r.transform.rotation = Random.rotationUniform;
            }

            this.m_lastSpawn = Time.time;
        }

        /// <summary>
        /// The spawn box is drawn in this object's local space, matching how spawn points are
        /// transformed.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            // Draw a axis aligned cube ignoring my rotation (using local to world matrix)
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireCube(m_spawnArea.center, m_spawnArea.size);

            // Draw the camera frustum
            if (m_camera) {
                Gizmos.matrix = m_camera.transform.localToWorldMatrix;
                Gizmos.color = Color.gray;
                // Only perspective cameras get a frustum drawn.
                if (m_camera.orthographic == false)
                {
                    Gizmos.DrawFrustum(Vector3.zero, m_camera.fieldOfView, m_camera.farClipPlane, m_camera.nearClipPlane, m_camera.aspect);
                }
            }
        }
    }
}
