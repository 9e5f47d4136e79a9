using System;
using System.Linq;
using Example;
using MELDENEX;
using MELDENEX.ChickenSlaughter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts each test on an empty world with the example's scenes registered, cleared
    /// preferences and a seeded Random; fails it when a script logged an exception.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected SceneTest()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            UnityEngine.Random.InitState(7);
            Scenes.Register();
        }

        public void Dispose()
        {
            Assert.Empty(Debug.s_exceptions);
        }

        protected static void Load(int scene)
        {
            SceneManager.LoadScene(scene);
            Engine.Frame();
        }

        protected static T Get<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
        }

        /// <summary>
        /// Clicks as the example does: in one frame's Update phase, as the event system sends it.
        /// </summary>
        protected static void Click(Button button) { Engine.Frame(button.onClick.Invoke); }

        protected static void Click(string name) { Click(Get<Button>(name)); }

        protected static void Toggle(string name) { Engine.Frame(() => Get<Toggle>(name).isOn = !Get<Toggle>(name).isOn); }

        protected static GameObject Spawn(string prefab, Vector3 position)
        {
            return Pool.InstantiateFromPool(Scenes.Prefab(prefab), position, Quaternion.identity);
        }

        protected static void Tap(KeyCode key)
        {
            Input.Press(key);
            Engine.Frame();
            Input.Release(key);
        }

        /// <summary>
        /// Loads the game scene, plays a round and hands back the player, at (0, 0, -4) facing +z.
        /// </summary>
        protected static PlayerController StartRound()
        {
            Load(1);
            Click("PlayRound");
            Engine.Frame();
            return UnityEngine.Object.FindObjectOfType<PlayerController>();
        }

        protected static string Text(string name) { return Get<Text>(name).text; }
    }
}
