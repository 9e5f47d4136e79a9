using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MELDENEX {
    /// <summary>
    /// Component-wise helpers for Unity vectors and matrices, plus geometry queries on triangles
    /// and segments.
    /// </summary>
    public static class MathfX {
        /// <summary> Returns the absolute value. </summary>
        public static Vector2 Abs(Vector2 value)
        {
            return new Vector2(Mathf.Abs(value.x), Mathf.Abs(value.y));
        }
        
        /// <summary> Returns the absolute value. </summary>
        public static Vector3 Abs(Vector3 value)
        {
            return new Vector3(Mathf.Abs(value.x), Mathf.Abs(value.y), Mathf.Abs(value.z));
        }
        
        /// <summary> Returns the absolute value. </summary>
        public static Vector4 Abs(Vector4 value)
        {
            return new Vector4(Mathf.Abs(value.x), Mathf.Abs(value.y), Mathf.Abs(value.z), Mathf.Abs(value.w));
        }
        
        /// <summary> Returns the maximum value. </summary>
        public static Vector2 Max(params Vector2[] args)
        {
            return new Vector2(Mathf.Max(args.ConvertAll(v => v.x)), Mathf.Max(args.ConvertAll(v => v.y)));
        }

        /// <summary> Returns the maximum value. </summary>
        public static Vector3 Max(params Vector3[] args)
        {
            return new Vector3(Mathf.Max(args.ConvertAll(v => v.x)), Mathf.Max(args.ConvertAll(v => v.y)), Mathf.Max(args.ConvertAll(v => v.z)));
        }

        /// <summary> Returns the maximum value. </summary>
        public static Vector4 Max(params Vector4[] args)
        {
            return new Vector4(Mathf.Max(args.ConvertAll(v => v.x)), Mathf.Max(args.ConvertAll(v => v.y)), Mathf.Max(args.ConvertAll(v => v.z)), Mathf.Max(args.ConvertAll(v => v.w)));
        }

        /// <summary> Returns the minimum value. </summary>
        public static Vector2 Min(params Vector2[] args)
        {
            return new Vector2(Mathf.Min(args.ConvertAll(v => v.x)), Mathf.Min(args.ConvertAll(v => v.y)));
        }

        /// <summary> Returns the minimum value. </summary>
        public static Vector3 Min(params Vector3[] args)
        {
            return new Vector3(Mathf.Min(args.ConvertAll(v => v.x)), Mathf.Min(args.ConvertAll(v => v.y)), Mathf.Min(args.ConvertAll(v => v.z)));
        }

        /// <summary> Returns the minimum value. </summary>
        public static Vector4 Min(params Vector4[] args)
        {
            return new Vector4(Mathf.Min(args.ConvertAll(v => v.x)), Mathf.Min(args.ConvertAll(v => v.y)), Mathf.Min(args.ConvertAll(v => v.z)), Mathf.Min(args.ConvertAll(v => v.w)));
        }

        /// <summary> Returns the interpolated value. </summary>
        public static float Lerp(float from, float to, float t)
        {
            // Unclamped: t = 1.5 from 2 to 4 gives 5, so t outside [0, 1] extrapolates.
            return (to - from) * t + from;
        }
        
        /// <summary> Returns the interpolated value. </summary>
        public static Vector2 Lerp(Vector2 from, Vector2 to, float t)
        {
            return new Vector2(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t));
        }
        
        /// <summary> Returns the interpolated value. </summary>
        public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
        }
        
        /// <summary> Returns the interpolated value. </summary>
        public static Vector4 Lerp(Vector4 from, Vector4 to, float t)
        {
            return new Vector4(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t), Lerp(from.w, to.w, t));
        }

        /// <summary> Returns the interpolated value. </summary>
        public static UIVertex Lerp(UIVertex from, UIVertex to, float t)
        {
            // Unlike the float and vector overloads, t is limited to [0, 1] here, by returning an
            // endpoint unchanged.
            if(t < 0.0F) return from;
            if(t > 1.0F) return to;
            
            UIVertex result = default(UIVertex);
            result.color = Color32.Lerp(from.color, to.color, t);
            // Blended unit normals shrink in length, for example halfway between opposite axes, so
            // they are renormalized. Exactly opposite normals blend to zero.
            result.normal = Vector3.Lerp(from.normal, to.normal, t).normalized;
            result.position = Vector3.Lerp(from.position, to.position, t);
            // The tangent w component is not carried through, because only its Vector3 part is
            // blended.
            result.tangent = Vector3.Lerp(from.tangent, to.tangent, t).normalized;
            result.uv0 = Vector2.Lerp(from.uv0, to.uv0, t);
            result.uv1 = Vector2.Lerp(from.uv1, to.uv1, t);
            return result;
        }

        /// <summary> Returns an angle within a range and wraps them into circular angle. </summary>
        public static float ClampAngle(float angle, float min, float max)
        {
            if(angle < -360F) angle += 360F;
            if(angle > 360F) angle -= 360F;
            // The caller's min and max bound the result after the single 360 shift.
            return Mathf.Clamp(angle, min, max);
        }

        /// <summary> Checks if <paramref name="value"/> is in the range of [min; max]. </summary>
        public static bool IsInRange(float value, float min, float max) {
            return (min <= value) && (value <= max);
        }
        
        /// <summary> Checks if <paramref name="value"/> is in the range of [min; max]. </summary>
        public static bool IsInRange(float value, Vector2 range) {
            return IsInRange(value, range.x, range.y);
        }
        
        /// <summary> Checks if <paramref name="value"/> is in the range of [min; max]. </summary>
        public static bool IsInRange(int value, int min, int max) {
            return (min <= value) && (value <= max);
        }
        
        /// <summary> Checks if <paramref name="value"/> is in the range of [min; max]. </summary>
        public static bool IsInRange(int value, Vector2i range) {
            return IsInRange(value, range.x, range.y);
        }
        
        /// <summary> Returns a snapped value of <paramref name="value"/>. </summary>
        public static float Snap(float value, float snapRange) {
            // Floors towards negative infinity, so Snap(-0.5, 1) is -1 and Snap(2.7, 1) is 2.
            var x = Mathf.FloorToInt(value / snapRange);
            return x * snapRange;
        }

        /// <summary> Transforms <paramref name="vector"/> into a snapped version (floored). </summary>
        public static Vector3 Snap(Vector3 vector, float snap) {
            return new Vector3(Snap(vector.x, snap), Snap(vector.y, snap), Snap(vector.z, snap));
        }
        
        /// <summary> Returns a rounded value of <paramref name="value"/>. </summary>
        public static Vector3 Round(Vector3 value) {
            return new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z));
        }

        /// <summary> Returns a result of component-wise multiplication. </summary>
        public static Vector3 ComponentProduct(params Vector3[] args) {
            // Starts at one, so an empty argument list returns (1, 1, 1).
            var result = Vector3.one;
            for(int i = 0; i < args.Length; ++i) {
                for(var j = 0; j < 3; ++j) {
                    result[j] *= args[i][j];
                }
            }
            return result;
        }
        
        /// <summary> Return a result of component-wise division. </summary>
        public static Vector3 ComponentDivide(Vector3 result, params Vector3[] args) {
            // Divides the first vector by each of the others in order. A zero component yields
            // infinity or NaN, following float rules.
            for(var i = 0; i < args.Length; ++i) {
                for(var j = 0; j < 3; ++j) {
                    result[j] /= args[i][j];
                }
            }
            return result;
        }

        /// <summary> Normalized an angle into [-180; 180] range. </summary>
        public static float NormalizeAngle180(float angle) {
            // Loops instead of using a single shift, so any distance is wrapped: 540 becomes 180
            // and -450 becomes -90.
            for(; angle > 180.0F; angle -= 360.0F);
            for(; angle < -180.0F; angle += 360.0F);
            return angle;
        }

        /// <summary> Clamps <paramref name="value"/> between <paramref name="min"/> and <paramref name="max"/> values. </summary>
        public static Vector2 Clamp(Vector2 value, Vector2 min, Vector2 max)
        {
            return new Vector2(
                Mathf.Clamp(value[0], min[0], max[0]), 
                Mathf.Clamp(value[1], min[1], max[1]));
        }
        
        /// <summary> Clamps <paramref name="value"/> between <paramref name="min"/> and <paramref name="max"/> values. </summary>
        public static Vector3 Clamp(Vector3 value, Vector3 min, Vector3 max)
        {
            return new Vector3(
                Mathf.Clamp(value[0], min[0], max[0]), 
                Mathf.Clamp(value[1], min[1], max[1]),
                Mathf.Clamp(value[2], min[2], max[2]));
        }
        
        /// <summary> Clamps <paramref name="value"/> between <paramref name="min"/> and <paramref name="max"/> values. </summary>
        public static Vector4 Clamp(Vector4 value, Vector4 min, Vector4 max)
        {
            return new Vector4(
                Mathf.Clamp(value[0], min[0], max[0]), 
                Mathf.Clamp(value[1], min[1], max[1]),
                Mathf.Clamp(value[2], min[2], max[2]),
                Mathf.Clamp(value[3], min[3], max[3]));
        }

        /// <summary> Returns a continuous range in range of [start, end] segmented evenly between <paramref name="count"/> elements. </summary>
        public static float[] Range(float start, float end, uint count)
        {
            var result = new float[count];
            for(var i = 0; i < result.Length; ++i) {
                // Evenly spaced values with both ends included: start 0, end 1, count 5 gives 0,
                // 0.25, 0.5, 0.75, 1.
                result[i] = (end - start) * i / (count - 1) + start;
            }
            return result;
        }
        
        /// <summary> Returns a continuous range in range of [0.0F, 1.0F] segmented evenly between <paramref name="count"/> elements. </summary>
        public static float[] Range(uint count)
        {
            return Range(0.0F, 1.0F, count);
        }

        /// <summary> Returns a range sequence starting from zero, based on an amount of elements. The C-way. </summary>
        public static int[] Sequence(int max) {
            return Sequence(0, max, 1);
        }

        /// <summary> Returns a range sequence, based on an amount of elements. The C-way. </summary>
        public static int[] Sequence(int from, int to, int step = 1) {
            var output = new List<int>();
            // The end is exclusive, as in a C for loop. Sequence(0, 5, 2) gives 0, 2, 4 and
            // Sequence(5, 0, -2) gives 5, 3, 1. A step of 0 returns an empty array.
            for(var i = from; (step > 0 && i < to) || (step < 0 && i > to); i += step) output.Add(i);
            return output.ToArray();
        }

        /// <summary> Performs binary search to find a closes value index by given <paramref name="t"/> value. Returns lower and upper indices switching by <paramref name="lowerSide"/>. </summary>
        public static int GetClosestIndexOf(this IList<float> values, float t, bool lowerSide = true) {
            // Expects values sorted ascending. On return l and r are neighbouring indices that
            // bracket t, with values[l] <= t < values[r] when t lies inside the list's range.
            int l = 0;
            int r = values.Count - 1;
            // Stops when l and r are adjacent, so two indices remain to choose from instead of
            // one.
            while(l < r - 1) {
                int at = (l + r) / 2;
                if(values[at] > t) r = at;
                else l = at;
            }
            return lowerSide ? l : r;
        }

        /// <summary> Swaps values. </summary>
        public static void Swap<T>(ref T l, ref T r) {
            T temp = l;
            l = r; r = temp;
        }

        /// <summary>
        /// Determines the closest point between a vertex (that defines a triangle surface) and origin.
        ///
        /// From: http://codereview.stackexchange.com/questions/43917/check-if-a-point-is-inside-a-triangle-in-3d
        /// </summary>
        public static void ProjectOriginOnTriangle(
            Vector3 a, Vector3 b, Vector3 c, 
            ref Vector3 projected, 
            ref float squareDistance) {

            // The cross product is not normalized here. Its length is twice the triangle's area,
            // so a near-zero length marks a degenerate triangle.
            var normal = Vector3.Cross(b-a, c-a);
            float nsqrMagnitude = normal.sqrMagnitude;
            if(nsqrMagnitude > float.Epsilon) { // Triangle is not degenerate
                var unitNormal = normal / Mathf.Sqrt(nsqrMagnitude);
                // Signed distance from the origin to the triangle's plane. Its square is compared
                // against the best distance so far, which is passed in by the caller.
                float dist = Vector3.Dot(a, unitNormal);
                float sqrDist = dist * dist;
                // squareDistance is both the input bound and the output. Pass float.MaxValue or
                // another large value to accept any hit. The plane distance is a lower bound for
                // every point on the triangle, so nothing closer can be missed when this test
                // fails.
                if(sqrDist < squareDistance) { // Update if we've found a closer point
                    Vector3 prj = unitNormal * dist; // point on triangle's plane
                    // The foot of the perpendicular lies inside only when all three edge turns
                    // agree with the triangle's winding. A point exactly on an edge fails here and
                    // is handled by the edge checks.
                    if(Vector3.Dot(Vector3.Cross(a - prj, b - prj), normal) > 0 &&
                       Vector3.Dot(Vector3.Cross(b - prj, c - prj), normal) > 0 &&
                       Vector3.Dot(Vector3.Cross(c - prj, a - prj), normal) > 0) { // Check if it lies inside the triangle
                        projected = prj;
                        squareDistance = sqrDist;
                    } else { // If not - perform full point-segment checks
                        // Outside the triangle the closest point lies on one of its edges, so each
                        // edge is tested and the smallest result is kept.
                        ProjectOriginOnTriangle(a, b, ref projected, ref squareDistance);
                        ProjectOriginOnTriangle(b, c, ref projected, ref squareDistance);
                        ProjectOriginOnTriangle(c, a, ref projected, ref squareDistance);
                    }
                }
            }
        }

        /// <summary> Returns a value of a barycentric evaluation multiplied by coordinates (typically contain only one non-zero coefficient). </summary>
        public static Vector3 BaryEval(Vector3 a, Vector3 b, Vector3 c, Vector3 coord) {
            return a * coord.x + b * coord.y + c * coord.z;
        }

        /// <summary> Returns a value of a barycentric evaluation multiplied by coordinates (typically contain only one non-zero coefficient). </summary>
        public static float BaryEval(float a, float b, float c, Vector3 coord) {
            return a * coord.x + b * coord.y + c * coord.z;
        }

        /// <summary> Returns some not-normalized <c>Vector3</c> that contains a fraction of the distance of each vertex of a triangle relatively to point. </summary>
        public static Vector3 BaryCoord(Vector3 a, Vector3 b, Vector3 c, Vector3 p) {
            // Each cross-product length is twice the area of the sub-triangle facing one vertex.
            // The area opposite a vertex weights that vertex.
            float paDst = Vector3.Cross(a - p, b - p).magnitude;
            float pbDst = Vector3.Cross(b - p, c - p).magnitude;
            float pcDst = Vector3.Cross(c - p, a - p).magnitude;
            // The weights are divided by the summed areas so that they add up to 1. This holds
            // even for points off the plane, where the areas are not signed.
            float pabcDstSumInv = 1.0F / (paDst + pbDst + pcDst);
            
            // For p at a, the sub-triangle p,b,c has the full area and the other two are zero, so
            // the result is (1, 0, 0).
            float u = pbDst * pabcDstSumInv;
            float v = pcDst * pabcDstSumInv;
            float w = paDst * pabcDstSumInv;
            
            return new Vector3(u, v, w);
        }
        
        /// <summary> Returns a boolean indicating whether two lines are intersecting or not. </summary>
        public static bool Intersects(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1) {
            float _;
            return Intersects(a0, a1, b0, b1, out _);
        }

        /// <summary> Returns a boolean indicating whether two lines are intersecting or not, while setting a <c>float</c> <paramref name="t"/> value which is a boundary point on the line <paramref name="a0"/>-<paramref name="a1"/>. </summary>
        public static bool Intersects(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, out float t) {
            Vector2 a = a1 - a0;
            Vector2 b = b1 - b0;
            // 2D cross product of the two directions. Zero means the segments are parallel or
            // collinear, and these are reported as not intersecting.
            float fDetA = a.x * b.y - a.y * b.x;
            // t is NaN when the segments are parallel. Otherwise it is set even when the segments
            // miss, as long as the first test passed.
            t = float.NaN;
            if(fDetA == 0.0F) return false;
                                
            Vector2 ABStart = b0 - a0;
            // t is the position along a0-a1 and s the position along b0-b1. Both must lie in [0,
            // 1] for the segments, not the infinite lines, to meet. Endpoints touching count as
            // intersecting.
            t = (ABStart.x * b.y - ABStart.y * b.x) / fDetA;
            if (t < 0.0F || t > 1.0F) return false;
                                
            float s = (ABStart.x * a.y - ABStart.y * a.x) / fDetA;
            if (s < 0.0F || s > 1.0F) return false;
                                
            return true;
        }

        /// <summary> Returns a boolean indicating whether two lines are intersecting or not, while setting a <c>Vector2</c> <paramref name="intersection"/> value which is a point of intersection. </summary>
        public static bool Intersects(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, out Vector2 intersection) {
            intersection = Vector2.zero;
            
            var t = 0.0F;
            if(Intersects(a0, a1, b0, b1, out t)) {
                intersection = Vector2.Lerp(a0, a1, t); // Recompute actual intersection point on line a0-a1
                return true;
            }
            
            return false;
        }

        public static Vector3 ComputeGradientAt(Func<Vector3, float> functor, Vector3 position, float delta)
        {
            float[] v = new float[4];
            v[0] = functor(position + Vector3.zero * delta);
            v[1] = functor(position + Vector3.right * delta);
            v[2] = functor(position + Vector3.up * delta);
            v[3] = functor(position + Vector3.forward * delta);
            return new Vector3(
                (v[1] - v[0]) / delta,
                (v[2] - v[0]) / delta,
                (v[3] - v[0]) / delta);
        }
        
        /// <summary> Projects a vector onto a plane defined by a normal orthogonal to the plane. </summary>
        public static Vector3 ProjectOnPlane(Vector3 v, Vector3 a) {
            return v - Vector3.Project(v, a);
        }

        /// <summary> Return a diagonal matrix from a vector of values. </summary>
        public static Matrix4x4 DiagonalMatrix(Vector3 v)
        {
            // Starts from identity, so the fourth diagonal entry stays 1 and the result can serve
            // as an affine scale.
            Matrix4x4 output = Matrix4x4.identity;
            for(var i = 0; i < 3; ++i) {
                output[i, i] = v[i];
            }
            return output;
        }
        
        /// <summary> Adds two <c>Matrix4x4</c> values together. </summary>
        public static Matrix4x4 AddMatrix(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 output = Matrix4x4.zero;
            for(var j = 0; j < 4; ++j) {
                for(var i = 0; i < 4; ++i) {
                    // Matrix4x4 has no + or - operator, so entries are combined one by one.
                    output[i, j] = lhs[i, j] + rhs[i, j];
                }
            }
            return output;
        }

        /// <summary> Subtracts one <c>Matrix4x4</c> value from another. </summary>
        public static Matrix4x4 SubMatrix(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            Matrix4x4 output = Matrix4x4.zero;
            for(var j = 0; j < 4; ++j) {
                for(var i = 0; i < 4; ++i) {
                    output[i, j] = lhs[i, j] - rhs[i, j];
                }
            }
            return output;
        }

        /// <summary> Transforms a local position into a world position. </summary>
        public static Vector3 TransformPoint(Vector3 localPosition, Vector3 worldTransformPosition, Quaternion worldTransformRotation) {
            // Rotation and translation only, with no scale, so this matches
            // Transform.TransformPoint only for unit-scaled transforms.
            return worldTransformRotation * localPosition + worldTransformPosition;
        }

        /// <summary> Transforms a world position into a local position. </summary>
        public static Vector3 InverseTransformPoint(Vector3 worldPosition, Vector3 worldTransformPosition, Quaternion worldTransformRotation) {
            // Undoes the translation first, then the rotation, which is the reverse order of
            // TransformPoint.
            return (Quaternion.Inverse(worldTransformRotation) * (worldPosition - worldTransformPosition));
        }

        /// <summary> Transforms a local direction into a world direction, ignoring transform's scaling factors. </summary>
        public static Vector3 TransformDirection(Vector3 localPosition, Quaternion worldTransformRotation) {
            return worldTransformRotation * localPosition;
        }

        /// <summary> Transforms a world direction into a local direction, ignoring transform's scaling factors. </summary>
        public static Vector3 InverseTransformDirection(Vector3 worldPosition, Quaternion worldTransformRotation) {
            return Quaternion.Inverse(worldTransformRotation) * worldPosition;
        }

        /// <summary> Returns a component in the parent hierarchy. </summary>
        public static T GetComponentInParents<T>(this GameObject gameObject) where T: Component
        {
            var current = gameObject.transform;
            // Checks the object itself first. Null is returned only when neither it nor any
            // ancestor has the component, because the loop ends at the root.
            while(current.parent != null && current.GetComponent<T>() == null) {
                current = current.parent;
            }
            return current.GetComponent<T>();
        }

        /// <summary> Projects the Origin on the triangle, clamp it to the boarders (a segment) if nessesary. </summary>
        private static void ProjectOriginOnTriangle(Vector3 a, Vector3 b, ref Vector3 prj, ref float sqd)
        {
            // Closest point on segment a-b to the origin. Skips zero-length edges, whose endpoints
            // are also covered by the neighbouring edges.
            Vector3 edge = b - a;
            float sqrMag = edge.sqrMagnitude;

            if(sqrMag > float.Epsilon) {
                // Parameter of the origin's foot on the infinite line, clamped so that the point
                // stays on the segment. With a = (-1, 0, 0) and b = (1, 0, 0) it gives 0.5, which
                // is the midpoint.
                float dist = Mathf.Clamp(-Vector3.Dot(a, edge) / sqrMag, 0.0F, 1.0F);
                Vector3 projectedPoint = a + edge * dist;

                float projectedSqrMag = projectedPoint.sqrMagnitude;
                if(projectedSqrMag < sqd) {
                    prj = projectedPoint;
                    sqd = projectedSqrMag;
                }
            }
        }
    }
}
