/*
 * Per-component helpers for Vector2, Vector3 and Vector4: the largest absolute component, the
 * vector cut down to that component, and component-wise scaling. Each overload repeats the same
 * logic with one more axis.
 */
using UnityEngine;

namespace MELDENEX
{
    public static class VectorExtensions
    {
        /// <summary>
        /// The max (Chebyshev) norm: (3, -5) gives 5.
        /// </summary>
        public static float NormMax(this Vector2 vector)
        {
            return Mathf.Max(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
        }

        public static float NormMax(this Vector3 vector)
        {
            return Mathf.Max(
                Mathf.Abs(vector.x), 
                Mathf.Abs(vector.y), 
                Mathf.Abs(vector.z));
        }

        public static float NormMax(this Vector4 vector)
        {
            return Mathf.Max(
                Mathf.Abs(vector.x),
                Mathf.Abs(vector.y),
                Mathf.Abs(vector.z),
                Mathf.Abs(vector.w));
        }

        public static Vector2 MaxVector(this Vector2 radius)
        {
            float rx = Mathf.Abs(radius.x);

            float ry = Mathf.Abs(radius.y);

            if (rx >= ry)
                return new Vector2(radius.x, 0);
            else
                return new Vector3(0, radius.y);
        }

        /// <summary>
        /// Keeps only the component with the largest absolute value, with its sign, and ties go to
        /// the earlier axis. For (2, -7, 7), x fails, y wins its tie with z, and the result is (0,
        /// -7, 0).
        /// </summary>
        public static Vector3 MaxVector(this Vector3 radius)
        {
            float rx = Mathf.Abs(radius.x);

            float ry = Mathf.Abs(radius.y);

            float rz = Mathf.Abs(radius.z);

            if (rx >= ry && rx >= rz)
                return new Vector3(radius.x, 0, 0);
            else if (ry >= rz && ry >= rx)
                return new Vector3(0, radius.y, 0);
            else
                return new Vector3(0, 0, radius.z);
        }

        /// <summary>
        /// Same rule over four axes; an all-zero vector takes the first branch and comes back as
        /// zeros.
        /// </summary>
        public static Vector4 MaxVector(this Vector4 radius)
        {
            float rx = Mathf.Abs(radius.x);

            float ry = Mathf.Abs(radius.y);

            float rz = Mathf.Abs(radius.z);

            float rw = Mathf.Abs(radius.w);

            if (rx >= ry && rx >= rz && rx >= rw)
                return new Vector4(radius.x, 0, 0, 0);
            else if (ry >= rz && ry >= rw && ry >= rx)
                return new Vector4(0, radius.y, 0, 0);
            else if (rz >= rw && rz >= rx && rz >= ry)
                return new Vector4(0, 0, radius.z, 0);
            else
                return new Vector4(0, 0, 0, radius.w);
        }

        /// <summary>
        /// Multiplies value by scale axis by axis. Vectors are structs, so the caller's value is
        /// not changed and only the returned copy is scaled. Scale (2, 3) applied to (4, 5) gives
        /// (8, 15).
        /// </summary>
        public static Vector2 ApplyScale(this Vector2 scale, Vector2 value)
        {
            for (int i = 0; i < 2; i++) value[i] *= scale[i];
            return value;
        }

        public static Vector3 ApplyScale(this Vector3 scale, Vector3 value)
        {
            for (int i = 0; i < 3; i++) value[i] *= scale[i];
            return value;                
        }

        public static Vector4 ApplyScale(this Vector4 scale, Vector4 value)
        {
            for (int i = 0; i < 4; i++) value[i] *= scale[i];
            return value;
        }
    }
}
