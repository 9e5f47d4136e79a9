using System;

namespace MELDENEX
{
    /// <summary>
    /// Pair of ints, such as a [min; max] range for MathfX.IsInRange.
    /// </summary>
    [Serializable]
    public struct Vector2i
    {
        public int x;
        public int y;
    }
}
