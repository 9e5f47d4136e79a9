/*
 * Empty MonoBehaviour that DelayedSubject uses as a host for starting coroutines.
 */
namespace MELDENEX
{
	using UnityEngine;

	public class Scheduler : MonoBehaviour
	{
	}
}
