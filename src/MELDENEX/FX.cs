namespace MELDENEX
{
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// Plays pooled particle effects and hands each back to its pool once its duration has passed.
	/// </summary>
	public class FX : AutoSingletonBehaviour<FX>
	{
		public void LaunchFX(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			GameObject fx = Pool.InstantiateFromPool(prefab, position, rotation);
			ParticleSystem system = fx.GetComponent<ParticleSystem>();
			system.Play();
			StartCoroutine(ReleaseRoutine(fx, system.main.duration));
		}

		private IEnumerator ReleaseRoutine(GameObject fx, float duration)
		{
			yield return new WaitForSeconds(duration);
			fx.Kill();
		}
	}
}
