/*
 * Recycles instances per prefab. Each configuration keeps an instance list and a parallel
 * Active/Passive state list that must stay index-aligned. InstantiateFromPool reuses the first
 * Passive instance, otherwise creates one while under maxPoolSize, and creates a configuration on
 * demand for unknown prefabs. Each instance gets a kill handler that returns it to the pool and
 * returns false, so Kill deactivates and reparents the instance under the pool instead of
 * destroying it.
 */
namespace MELDENEX
{
	using System.Collections.Generic;
	using UnityEngine;
	using System;

	public class Pool : AutoSingletonBehaviour<Pool>
	{
		public enum State
		{
			Active,
			Passive
		}

		[Serializable]
		public class PoolConfiguration
		{
			public GameObject prefab;
			[NonSerialized]
			public List<GameObject> pool;
			[NonSerialized]
			public List<Pool.State> states;
			public int startPoolSize = 1;
			/// <summary>
			/// A value below 1 means the pool has no size limit.
			/// </summary>
			public int maxPoolSize = -1;
		}

		public List<PoolConfiguration> m_configurations = new List<PoolConfiguration>();

		void Awake()
		{
			for(int cur = 0; cur < m_configurations.Count; cur ++)
			{
				InitializePool(m_configurations[cur]);
			}
		}

		void InitializePool(PoolConfiguration config)
		{
			config.pool = new List<GameObject>(config.startPoolSize);
			config.states = new List<Pool.State>(config.startPoolSize);
			GameObject go = null;
			for(int cur = 0; cur < config.startPoolSize; cur ++)
			{
				go = InstantiatePooledObject(config);
				go.SetActive(false);
				// Idle instances are kept inactive under the pool object.
				go.transform.SetParent(this.transform, false);
				config.pool.Add(go);
				config.states.Add(Pool.State.Passive);
			}
		}

		public static GameObject InstantiateFromPool(GameObject prefab)
		{
			return InstantiateFromPool(prefab, Vector3.zero, Quaternion.identity);
		}

		public static GameObject InstantiateFromPool(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			// Configurations are matched by the prefab's instance id; Find returns null when none
			// matches.
			var config = Instance.m_configurations.Find(c => c.prefab.GetInstanceID() == prefab.GetInstanceID());
			if (config == null)
			{
				config = new PoolConfiguration { prefab = prefab, startPoolSize = 1, maxPoolSize = -1 };
				Instance.m_configurations.Add(config);
				Instance.InitializePool(config);
			}

			for (int cur = 0; cur < config.states.Count; cur++)
			{
				if (config.states[cur] == Pool.State.Passive)
				{
					GameObject go = config.pool[cur];
					config.states[cur] = Pool.State.Active;
					// Detaching to the scene root with worldPositionStays false before the
					// position is set.
					go.transform.SetParent(null, false);
					go.transform.position = position;
					go.transform.rotation = rotation;
					go.SetActive(true);
					// Lets components on the object reset themselves on reuse, with no error if
					// none handles OnGet.
					go.SendMessage("OnGet", SendMessageOptions.DontRequireReceiver);
					return go;
				}
			}

			// Example: with maxPoolSize 3 and all 3 instances Active, the call returns null. A
			// newly created instance stays unparented and receives no OnGet message.
			if (config.maxPoolSize < 1 || config.pool.Count < config.maxPoolSize)
			{
				GameObject go = Instance.InstantiatePooledObject(config);
				go.transform.position = position;
				go.transform.rotation = rotation;
				config.pool.Add(go);
				config.states.Add(Pool.State.Active);
				return go;
			}
			return null;
		}

		void Release(PoolConfiguration config, GameObject obj)
		{
			for(int cur = 0; cur < config.pool.Count; cur ++)
			{
				if (config.pool[cur] == obj)
				{
					// Marks the slot Passive at the same index, so the next InstantiateFromPool
					// can reuse it.
					config.states[cur] = Pool.State.Passive;
					obj.SetActive(false);
					obj.transform.SetParent(this.transform, false);
					obj.transform.localPosition = Vector3.zero;
					obj.SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
					return;
				}
			}
			// An object not held by this configuration is only logged and is left untouched.
			Debug.LogWarning(string.Format("Object given is not in pool : {0}", obj));
		}

		GameObject InstantiatePooledObject(PoolConfiguration config)
		{
			var go = GameObject.Instantiate(config.prefab);
			// The closure captures this configuration. Returning false makes KillManager spare the
			// object after releasing it, and because the handler is persistent it runs on every
			// later Kill.
			go.RegisterKillHandler(t => { this.Release(config, t); return false; });
			return go;
		}
	}
}
