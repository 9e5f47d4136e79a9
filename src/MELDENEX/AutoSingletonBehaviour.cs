namespace MELDENEX
{
	using UnityEngine;

	/// <summary>
	/// Same as SingletonBehaviour, but creates its own object when the scene has none; it needs no
	/// Awake of its own, so that Pool and KillManager keep theirs.
	/// </summary>
	public class AutoSingletonBehaviour<T> : SingletonBehaviour<T> where T : MonoBehaviour
	{
		public static new T Instance
		{
			get
			{
				T instance = SingletonBehaviour<T>.Instance;
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
				}
				return instance;
			}
		}
	}
}
