// Stand-in for the Unity engine's built-in components: physics bodies and colliders (plain: no
// solver moves anything), renderers, camera and frustum tests, animation, audio and particles,
// kept as data that the host and the tests can read. Nothing is drawn and nothing sounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1f;

        static Vector3 Change(Vector3 force, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return force / mass;
                case ForceMode.VelocityChange: return force;
                case ForceMode.Force: return force * Time.fixedDeltaTime / mass;
                default: return force * Time.fixedDeltaTime;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode, mass); }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode, mass); }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>
        /// The world box that holds a local box turned and scaled with this object.
        /// </summary>
        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 x = r * new Vector3(half.x, 0, 0), y = r * new Vector3(0, half.y, 0), z = r * new Vector3(0, 0, half.z);
            Vector3 extents = MathAbs(x) + MathAbs(y) + MathAbs(z);
            return new Bounds(transform.TransformPoint(center), extents * 2f);
        }

        static Vector3 MathAbs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return WorldBox(center, size); } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public override Bounds bounds { get { return WorldBox(center, new Vector3(radius * 2f, height, radius * 2f)); } }

        /// <summary>
        /// Moves level by the speed for one frame; the vertical part is dropped.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            // Unlike Unity, no gravity is added and nothing blocks the move, and the result is
            // always true where Unity returns whether the controller is grounded.
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class Collision
    {
        readonly Collider m_collider;

        internal Collision(Collider collider) { m_collider = collider; }

        public Collider collider { get { return m_collider; } }
        public GameObject gameObject { get { return m_collider.gameObject; } }
        public Transform transform { get { return m_collider.transform; } }
    }

    public class Material : Object
    {
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();

        public void SetFloat(int nameID, float value) { m_floats[nameID] = value; }

        public float GetFloat(int nameID)
        {
            float value;
            return m_floats.TryGetValue(nameID, out value) ? value : 0f;
        }
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
    }

    public class Renderer : Behaviour
    {
        Material m_material;
        Dictionary<int, float> m_properties = new Dictionary<int, float>();

        /// <summary>
        /// Returns the shared instance, whereas Unity's material getter makes a per-renderer copy,
        /// so a change here reaches every renderer that holds it.
        /// </summary>
        public Material material { get { return m_material; } set { m_material = value; } }
        public Material sharedMaterial { get { return m_material; } set { m_material = value; } }

        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_properties = new Dictionary<int, float>(properties.m_floats); }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.m_floats.Clear();
            foreach (KeyValuePair<int, float> entry in m_properties) dest.m_floats[entry.Key] = entry.Value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds;
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float aspect = (float)Screen.width / Screen.height;
        public bool orthographic;
    }

    public static class GeometryUtility
    {
        /// <summary>
        /// The six planes of the camera's view, normals inward, in the order left, right, bottom,
        /// top, near, far.
        /// </summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, u = t.up, r = t.right;
            float halfV = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
            float halfH = Mathf.Atan(Mathf.Tan(halfV) * camera.aspect);
            return new[]
            {
                new Plane(f * Mathf.Sin(halfH) + r * Mathf.Cos(halfH), p),
                new Plane(f * Mathf.Sin(halfH) - r * Mathf.Cos(halfH), p),
                new Plane(f * Mathf.Sin(halfV) + u * Mathf.Cos(halfV), p),
                new Plane(f * Mathf.Sin(halfV) - u * Mathf.Cos(halfV), p),
                new Plane(f, p + f * camera.nearClipPlane),
                new Plane(-f, p + f * camera.farClipPlane)
            };
        }

        /// <summary>
        /// False when the box lies wholly behind any one plane.
        /// </summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal, e = bounds.extents;
                float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (plane.GetDistanceToPoint(bounds.center) + reach < 0f) return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Keeps the parameters set on it; the last trigger is readable for the host.
    /// </summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();

        readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();

        public string lastTrigger;

        public static int StringToHash(string name)
        {
            // On .NET Core and later, string.GetHashCode is seeded per process, so unlike Unity's
            // fixed hash these ids change from run to run.
            int hash = name.GetHashCode();
            s_names[hash] = name;
            return hash;
        }

        public void SetTrigger(string name) { lastTrigger = name; }
        /// <summary>
        /// An id that StringToHash never returned throws KeyNotFoundException in this stub; Unity
        /// only logs a warning for an unknown parameter.
        /// </summary>
        public void SetTrigger(int id) { lastTrigger = s_names[id]; }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

        public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;

        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class AudioClip : Object
    {
        public float length;

        /// <summary>
        /// A named placeholder that holds no samples, only its length.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays nothing: a clip counts as playing for its length from Play, or until Stop when looped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        float m_playEnd = float.NegativeInfinity;

        public AudioClip clip;
        public bool loop;
        public bool mute;

        public void Play() { m_playEnd = loop ? float.PositiveInfinity : Time.time + (clip != null ? clip.length : 0f); }
        public void Stop() { m_playEnd = float.NegativeInfinity; }
        public bool isPlaying { get { return Time.time < m_playEnd; } }
    }

    public class ParticleSystem : Component
    {
        bool m_playing;
        bool m_emissionEnabled = true;
        float m_duration = 5f;

        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem system) { m_system = system; }

            public bool enabled { get { return m_system.m_emissionEnabled; } set { m_system.m_emissionEnabled = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system) { m_system = system; }

            public float duration { get { return m_system.m_duration; } set { m_system.m_duration = value; } }
        }
    }
}
