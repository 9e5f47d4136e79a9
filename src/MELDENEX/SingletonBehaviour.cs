namespace MELDENEX
{
	using UnityEngine;

	/// <summary>
	/// Gives the live T of the running scene; after the one it held was destroyed with its scene,
	/// it looks the scene up again.
	/// </summary>
	public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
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
				return s_instance;
			}
		}
	}
}
