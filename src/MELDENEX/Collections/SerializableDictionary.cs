using UnityEngine;

namespace MELDENEX.Collections {
  /// <summary>
  /// Non generic super class for <see cref="SerializableDictionary{TKey,TValue}"/>, used to make dictionary assets work in Unity.
  /// </summary>
  public abstract class SerializableDictionary { }
}
