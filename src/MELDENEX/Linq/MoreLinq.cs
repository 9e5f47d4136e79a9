using System;
using System.Collections.Generic;
using System.Linq;

namespace MELDENEX.Linq {
    public static class MoreLinq {
        /// <summary> Selects a random element from an array. From http://www.facepunch.com/threads/903284?p=28948644&viewfull=1#post28948644 </summary>
        public static T RandomElement<T>(this T[] array) {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so the index
            // is always in [0, Length - 1]. An empty array gives index 0, and the access throws.
            var end = array.Length;
            var index = UnityEngine.Random.Range(0, end);
            return array[index];
        }

        /// <summary> Selects a random element from a collection. </summary>
        public static T RandomElement<T>(this ICollection<T> collection) {
            // ElementAt walks the collection when it is not an IList, so picking costs up to Count
            // steps. An empty collection throws on access.
            var end = collection.Count;
            var index = UnityEngine.Random.Range(0, end);
            return collection.ElementAt(index);
        }

        /// <summary> Selects a random element from a list. </summary>
        public static T RandomElement<T>(this IList<T> list) {
            // Exclusive int upper bound keeps the index below Count.
            var end = list.Count;
            var index = UnityEngine.Random.Range(0, end);
            return list[index];
        }

        /// <summary> Selects a random element from a sequence. Slowest method since the amount of elements is only enumerable. </summary>
        public static T RandomElement<T>(this IEnumerable<T> enumerable) {
            // Enumerates the sequence twice, once to count and once to reach the index. A sequence
            // that yields different items on each pass can return an item outside the counted set.
            var end = enumerable.Count();
            var index = UnityEngine.Random.Range(0, end);
            return enumerable.ElementAt(index);
        }
    }
}
