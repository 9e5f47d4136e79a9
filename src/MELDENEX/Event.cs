/*
 * Provides a global registry of Rx subjects keyed by enum or string ids, stored on a scene object
 * named Event, plus a Delay operator. DelayedSubject subscribes to its source when constructed
 * and, for each value, starts a coroutine on a shared Scheduler object that re-emits the value
 * after `delay` seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Subjects;
using UnityEngine;

namespace MELDENEX
{
	using System.Reactive;

	public class DelayedSubject<TSource> : Subject<TSource>
	{
		/// <summary>
		/// A static field in a generic class exists once per closed type, so there is one Scheduler
		/// object per TSource.
		/// </summary>
		static Scheduler s_scheduler;

		float delay;

		public DelayedSubject(IObservable<TSource> source, float delay)
		{
			this.delay = delay;

			source.Subscribe(s =>
			{
				// Each value gets its own coroutine, so values keep their relative spacing and are
				// all shifted by the same delay.
				SchedulerObject.StartCoroutine(CallLater(s));
			});
		}

		static Scheduler SchedulerObject
		{
			get {
				return s_scheduler != null ? s_scheduler :
				                (s_scheduler = new GameObject("Scheduler", typeof (Scheduler)).GetComponent<Scheduler>());
			}
		}

		IEnumerator CallLater(TSource s)
		{
			// WaitForSeconds uses scaled time, so a time scale of 0 holds delayed values.
			yield return new WaitForSeconds(delay);
			OnNext(s);
		}
	}

	public static class DelayedSubject
	{
		public static IObservable<TSource> Delay<TSource>(this IObservable<TSource> source, float delay)
		{
			return new DelayedSubject<TSource>(source, delay);
		}
	}

	[ExecuteInEditMode]
	public class Event : MonoBehaviour
	{
		static Event s_Instance;
		Dictionary<object, object> observables = new Dictionary<object, object>();
		public static Event Instance
		{
			get
			{
				// The cast to object skips Unity's overloaded ==, so only a true null triggers the
				// lookup.
				if ((object)s_Instance == null)
				{
					// An existing root-level object named Event is reused before a new one is
					// created.
					s_Instance = (GameObject.Find("/Event") != null ? GameObject.Find("/Event").GetComponent<Event>() : null);
					if ((object)s_Instance == null)
					{
						s_Instance = new GameObject("Event", typeof(Event)).GetComponent<Event>();
					}
				}
				return s_Instance;
			}
		}

		public static System.Reactive.Subjects.Subject<T> Get<T>(Enum id)
		{
			return Get<T>((object)id);
		}

		public static System.Reactive.Subjects.Subject<T> Get<T>(string id)
		{
			return Get<T>((object)id);
		}

		static Subject<T> Get<T>(object id)
		{
			if (!Instance.observables.ContainsKey(id))
			{
				var subject = new Subject<T>();
				Instance.observables.Add(id, subject);
			}
			// An id first used with one T and later requested with another throws; for example,
			// Get<int>("x") followed by Get<string>("x").
			if (!(Instance.observables[id] is Subject<T>))
				throw new UnityException(string.Format("{0} is not the type for subject id {1}", typeof(T), id));
			
			return (Subject<T>)Instance.observables[id];
		}
	}
}
