namespace MELDENEX
{
	using UnityEngine;

	/// <summary>
	/// Same as SingletonBehaviour, but creates its own object when the scene has none; it needs no
	/// Awake of its own, so that Pool and KillManager keep theirs.
	/// </summary>
	public class AutoSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<T>();
				}
				if (s_instance == null)
				{
					s_instance = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
				}
				return s_instance;
			}
		}
	}
}
