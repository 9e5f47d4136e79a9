/*
 * Delays GameObject destruction to LateUpdate and lets registered handlers veto it. Kill queues an
 * object. In LateUpdate every persistent and one-time handler for each queued object is run, and
 * one-time handlers are dropped afterward. Any false result spares the object; the rest are
 * destroyed and their persistent handlers removed. KillHelper and the extension methods route
 * destroy requests through the shared instance.
 */
namespace MELDENEX
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class KillManager : AutoSingletonBehaviour<KillManager>
	{
		private List<GameObject> m_toKill = new List<GameObject> ();
		private Dictionary<GameObject, Func<GameObject, bool>> m_handlers = new Dictionary<GameObject, Func<GameObject, bool>>();
		private Dictionary<GameObject, Func<GameObject, bool>> m_oneTimeHandlers = new Dictionary<GameObject, Func<GameObject, bool>> ();

		public void RegisterHandler(GameObject go, Func<GameObject, bool> handler)
		{
			if (!m_handlers.ContainsKey(go))
			{
				m_handlers.Add(go, handler);
			}
			else
			{
				// += combines the handlers into one multicast delegate.
				m_handlers[go] += handler;
			}
		}

		public void RegisterOneTimeHandler(GameObject go, Func<GameObject, bool> handler)
		{
			if (!m_oneTimeHandlers.ContainsKey(go))
			{
				m_oneTimeHandlers.Add(go, handler);
			}
			else
			{
				m_oneTimeHandlers[go] += handler;
			}
		}

		public void UnregisterHandler(GameObject go, Func<GameObject, bool> handler)
		{
			// Throws KeyNotFoundException when no handler was ever registered for go.
			m_handlers[go] -= handler;
			if (m_handlers[go] == null)
			{
				m_handlers.Remove(go);
			}
		}
		
		public void Kill (GameObject go)
		{
			m_toKill.Add (go);
		}
		
		void LateUpdate ()
		{
			// Runs backward, so RemoveAt leaves the indices still to be visited unchanged.
			for(int cur = m_toKill.Count-1; cur >= 0; cur--)
			{
				GameObject go = m_toKill[cur];
				bool canBeDestroyed = true;

				if (m_handlers.ContainsKey(go))
				{
					// Each delegate is called separately, because invoking a multicast delegate
					// returns only the last handler's result.
					var handlerList = m_handlers[go].GetInvocationList();
					foreach (var handler in handlerList)
					{
						var ret = (bool) handler.DynamicInvoke(go);
						// Every handler runs even after an earlier one returned false.
						canBeDestroyed &= ret;
					}
				}

				if (m_oneTimeHandlers.ContainsKey (go)) {
					var handlerList = m_oneTimeHandlers [go].GetInvocationList ();
					foreach (var handler in handlerList) {
						var ret = (bool)handler.DynamicInvoke(go);
						canBeDestroyed &= ret;
					}
					m_oneTimeHandlers.Remove (go);
				}

				if (canBeDestroyed == false)
				{
					// A spared object leaves the queue and is destroyed later only if Kill is
					// called for it again.
					m_toKill.RemoveAt(cur);
				}
			}

			for (int cur = 0; cur < m_toKill.Count; cur++)
			{
				var go = m_toKill[cur];
				if (m_handlers.ContainsKey(go))
				{
					// Persistent handlers of destroyed objects are removed, so the dictionary does
					// not hold dead keys.
					m_handlers.Remove(go);
				}
				GameObject.Destroy (m_toKill[cur]);
			}
			m_toKill.Clear ();
		}
	}
	
	public static class KillHelper
	{
		/// <summary>
		/// Calls Unity's Destroy directly, so no kill handler runs.
		/// </summary>
		public static void SafeDestroy (UnityEngine.Object obj)
		{
			GameObject.Destroy (obj);
		}
		
		public static void SafeDestroyChildren (Transform parent)
		{
			List<Transform> children = new List<Transform>();
			// Children are collected into a list first, so the enumeration does not depend on the
			// hierarchy staying unchanged.
			foreach (Transform t in parent)
			{
				children.Add(t);
			}
			
			foreach (Transform t in children)
			{
				SafeDestroy(t.gameObject);
			}
		}
		
		public static void SafeDestroy (GameObject obj)
		{
			// Goes through KillManager, so handlers such as a pool's release can keep the object
			// alive.
			obj.Kill();
		}
		
		public static void SafeDestroy (Component obj)
		{
			SafeDestroy (obj.gameObject);
		}
		
		public static void SafeDestroy (MonoBehaviour obj)
		{
			SafeDestroy (obj.gameObject);
		}
		
		public static void SafeDestroyImmediate (GameObject obj)
		{
			// Destroys at once, with no kill handlers.
			GameObject.DestroyImmediate (obj);
		}
		
		public static void SafeDestroyImmediate (Component obj)
		{
			SafeDestroyImmediate (obj.gameObject);
		}
		
		public static void SafeDestroyImmediate (MonoBehaviour obj)
		{
			SafeDestroyImmediate (obj.gameObject);
		}
	}

	public static class KillManagerExtensions
	{
		public static void Kill(this GameObject go)
		{
			KillManager.Instance.Kill(go);
		}

		public static void RegisterKillHandler(this GameObject go, Func<GameObject, bool> handler)
		{
			KillManager.Instance.RegisterHandler(go, handler);
		}

		public static void UnregisterKillHandler(this GameObject go, Func<GameObject, bool> handler)
		{
			KillManager.Instance.UnregisterHandler(go, handler);
		}
	}
}
