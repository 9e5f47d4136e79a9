/*
 * Tests library features that need live game objects and a running frame loop: a delayed stream
 * across a scene load, kill handlers that veto or allow destruction, pooled reuse of killed
 * objects, and helpers that walk a transform hierarchy. Each test moves time forward with
 * Engine.Frames or Engine.Frame and checks results only after the frames that should produce them.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using MELDENEX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The parts of the library that need live objects and frames.
    /// </summary>
    public class LibrarySceneTests : SceneTest
    {
        [Fact]
        public void DelayedSubjectPassesValuesOnAfterItsDelayAlsoAfterASceneChange()
        {
            var source = new Subject<int>();
            var got = new List<int>();
            // The .1 second delay must run out between the fourth and sixth frame after the value,
            // because the two checks below bracket it.
            source.Delay(.1f).Subscribe(got.Add);
            source.OnNext(5);
            Engine.Frames(4);
            Assert.Empty(got);
            Engine.Frames(2);
            Assert.Equal(new[] { 5 }, got);

            // Loading scene 0 must not stop delayed streams; the .04 second delay delivers 2
            // within three frames.
            SceneManager.LoadScene(0);
            source.Delay(.04f).Subscribe(got.Add);
            source.OnNext(2);
            Engine.Frames(3);
            Assert.Equal(new[] { 5, 2 }, got);
        }

        [Fact]
        public void UnregisteringTheLastKillHandlerLetsThatObjectAndLaterOnesBeDestroyed()
        {
            GameObject first = new GameObject("first"), second = new GameObject("second");
            Func<GameObject, bool> veto = g => false;
            // Registering and then unregistering the only handler leaves no veto, so Kill destroys
            // the object on the next frame. The false assertions rely on a destroyed Unity object
            // converting to false.
            first.RegisterKillHandler(veto);
            first.UnregisterKillHandler(veto);
            first.Kill();
            Engine.Frame();
            second.Kill();
            Engine.Frame();
            Assert.False(first);
            Assert.False(second);
            Assert.Throws<KeyNotFoundException>(() => second.UnregisterKillHandler(veto));
        }

        [Fact]
        public void KillHandlersVetoOrAllowAndPoolsReuseKilledObjects()
        {
            GameObject kept = new GameObject("kept"), gone = new GameObject("gone");
            int oneTime = 0;
            // A handler that returns false keeps the object alive. Both of gone's handlers return
            // true, and its one-time handler must run exactly once.
            kept.RegisterKillHandler(g => false);
            KillManager.Instance.RegisterOneTimeHandler(gone, g => { oneTime++; return true; });
            gone.RegisterKillHandler(g => true);
            kept.Kill();
            gone.Kill();
            Engine.Frame();
            Assert.True(kept);
            Assert.False(gone);
            Assert.Equal(1, oneTime);
            Func<GameObject, bool> veto = g => false;
            kept.RegisterKillHandler(veto);
            kept.UnregisterKillHandler(veto);

            GameObject prefab = GameObject.CreatePrefab("Pooled");
            GameObject first = Pool.InstantiateFromPool(prefab, Vector3.one, Quaternion.identity);
            // The limit is lowered to 1 after the first instance exists, so the next request finds
            // the pool full and gets null.
            Pool.Instance.m_configurations.Find(c => c.prefab == prefab).maxPoolSize = 1;
            Assert.Equal(Vector3.one, first.transform.position);
            Assert.Null(Pool.InstantiateFromPool(prefab));
            // A killed pooled object is deactivated rather than destroyed, and the next request
            // hands back that same object, active again.
            first.Kill();
            Engine.Frame();
            Assert.True(first);
            Assert.False(first.activeSelf);
            Assert.Same(first, Pool.InstantiateFromPool(prefab));
            Assert.True(first.activeSelf);
        }

        [Fact]
        public void HierarchyHelpersReachEveryChild()
        {
            GameObject root = new GameObject("root", typeof(Camera));
            GameObject child = new GameObject("child", typeof(MeshFilter));
            GameObject grandchild = new GameObject("grandchild", typeof(MeshFilter));
            child.transform.SetParent(root.transform);
            grandchild.transform.SetParent(child.transform);
            child.transform.localPosition = new Vector3(2, 0, 0);
            grandchild.transform.localPosition = new Vector3(0, 3, 0);
            child.GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };
            grandchild.GetComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one * 2) };

            root.SetHierarchyLayer(5);
            Assert.Equal(5, grandchild.layer);
            Bounds bounds = root.GetMeshBounds();
            // The child's box spans x 1.5..2.5 and y -.5...5. The grandchild sits at world
            // (2,3,0), so its box spans x 1..3, y 2..4 and z -1..1. Max (3,4,1) comes from the
            // grandchild and min y from the child; min x 0 is below both boxes, at the root's
            // origin.
            Assert.Equal(new Vector3(3f, 4f, 1f), bounds.max);
            Assert.Equal(new Vector3(0f, -.5f, -1f), bounds.min);
            Assert.Same(root.GetComponent<Camera>(), grandchild.GetComponentInParents<Camera>());
            Assert.Null(child.GetComponentInParents<Rigidbody>());
        }
    }
}
