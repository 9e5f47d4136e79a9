/*
 * LINQ-like helpers over sequences: a random-order Shuffle, index searches by predicate, a
 * ForEach, an array map, and generators that call a factory a given number of times. Shuffle and
 * Generate are lazy iterators; the others run at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace MELDENEX
{
    public static class IEnumerableExtensions
    {
		/// <summary>
		/// Counts the source first. For each output it then picks one of the remaining indices with
		/// UnityEngine.Random.Range, whose upper bound is exclusive, and walks a new enumerator up
		/// to that index. The source is therefore enumerated count + 1 times and must yield the
		/// same items on each pass. Nothing runs until the result is enumerated.
		/// </summary>
		public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> self)
		{
			int count = 0;
			
			using (var it = self.GetEnumerator())
			{
				while (it.MoveNext())
				{
					count++;
				}
			}
			
			List<int> indexes = new List<int>(count);

			for (int i = 0; i < count; i++)
			{
				indexes.Add(i);
			}

			for (int i = 0; i < count; i++)
			{
				var randomIndex = UnityEngine.Random.Range(0, indexes.Count);
				var next = indexes[randomIndex];

				indexes.RemoveAt(randomIndex);

				var ie = self.GetEnumerator();

				ie.MoveNext();
				for (int j = 0; j < next; j++)
				{
					ie.MoveNext();
				}

				yield return ie.Current;
			}
		}

		public static IEnumerable<int> IndexesOf<T>(this IEnumerable<T> self, Predicate<T> predicate)
		{
			List<int> result = new List<int>();
			var e = self.GetEnumerator();
			int i = 0;
			while (e.MoveNext())
			{
				if (predicate(e.Current))
				{
					result.Add(i);
				}
				i++;
			}

			return result;
		}

		/// <summary>
		/// Copies the whole sequence before searching, and returns -1 when no item matches.
		/// </summary>
		public static int IndexOfFirst<T>(this IEnumerable<T> self, Predicate<T> predicate)
		{
			var list = new List<T>(self);

			return list.FindIndex(predicate);
		}

		public static void ForEach<T>(this IEnumerable<T> self, Action<T> action)
	    {
		    var e = self.GetEnumerator();
		    while (e.MoveNext())
		    {
			    action(e.Current);
		    }
	    }

	    public static TOut[] ConvertAll<TIn, TOut>(this TIn[] self, Func<TIn, TOut> conversion)
	    {
			TOut[] result = new TOut[self.Length];
		    for (int i = 0; i < self.Length; i++)
		    {
			    result[i] = conversion(self[i]);
		    }

		    return result;
	    }

	    public static IEnumerable<TResult> Generate<TResult>(Func<TResult> action, int count)
	    {
		    for (int i = 0; i < count; i++)
		    {
				yield return action();
			}
	    }

	    public static TResult[] GenerateArray<TResult>(Func<TResult> action, int count)
		{
			TResult[]result = new TResult[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = action();
			}
			
			return result;
		}
	}
}
