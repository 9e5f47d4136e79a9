// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement). The host registers
// each scene index with code that builds it, in place of the scene files that the editor saves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A scene load: held at 0.9 while allowSceneActivation is false, activated at the end of the
    /// frame once it is true.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int m_scene;
        bool m_isDone;

        internal AsyncOperation(int scene) { m_scene = scene; }

        public bool allowSceneActivation = true;
        public bool isDone { get { return m_isDone; } internal set { m_isDone = value; } }
        public float progress { get { return m_isDone ? 1f : 0.9f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> s_builders = new Dictionary<int, Action>();
        static readonly List<AsyncOperation> s_pending = new List<AsyncOperation>();

        /// <summary>
        /// Stand-in only: the code that builds scene index, as the engine's loader would.
        /// </summary>
        public static void Register(int buildIndex, Action build) { s_builders[buildIndex] = build; }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.s_activeScene }; }

        /// <summary>
        /// Loads at once from the host; from a script, at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex);
            if (!Engine.s_inFrame) ActivatePending();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!s_builders.ContainsKey(sceneBuildIndex)) throw new ArgumentException("Scene " + sceneBuildIndex + " is not registered.");
            AsyncOperation operation = new AsyncOperation(sceneBuildIndex);
            s_pending.Add(operation);
            return operation;
        }

        internal static void ActivatePending()
        {
            AsyncOperation operation = s_pending.Find(o => o.allowSceneActivation);
            if (operation == null) return;
            s_pending.Remove(operation);
            Engine.LoadScene(operation.m_scene, s_builders[operation.m_scene]);
            operation.isDone = true;
        }

        internal static void Clear() { s_pending.Clear(); }
    }
}
