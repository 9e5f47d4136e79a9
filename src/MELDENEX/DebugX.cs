/*
 * Draws debug wireframes: points, crosses, open paths, complete graphs, triangle meshes and
 * axis-aligned boxes. DrawPoint calls Unity's Debug.DrawLine directly. Every other shape is broken
 * into segments and passed to the IDrawer's four-argument DrawLine, so the receiver decides how a
 * segment is shown. Overloads without a color use white, and those without a duration use
 * Time.fixedDeltaTime; each forwards to the full overload of the same name. Vertex and index
 * sequences are first copied into lists so they can be read by index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MELDENEX
{
    public static class DebugX
    {
        /// <summary>
        /// Each arm reaches size from the centre, so the three axis lines are 2 * size long; with
        /// size 1 a line runs from -1 to +1 along its axis. DrawCross halves its size instead, so
        /// the same number gives lines half as long.
        /// </summary>
        public static void DrawPoint(Vector3 position, Color color, float size = 1f, float duration = 1f)
        {
            Debug.DrawLine(position - Vector3.up * size, position + Vector3.up * size, color, duration);
            Debug.DrawLine(position - Vector3.right * size, position + Vector3.right * size, color, duration);
            Debug.DrawLine(position - Vector3.forward * size, position + Vector3.forward * size, color, duration);
        }

        /// <summary>
        /// The default duration is one fixed timestep, Time.fixedDeltaTime, and every short
        /// overload below shares it.
        /// </summary>
        public static void DrawLine(this IDrawer drawer, Vector3 from, Vector3 to)
        {
            drawer.DrawLine(from, to, Color.white, Time.fixedDeltaTime);
        }

	    public static void DrawLine(this IDrawer drawer, Vector3 from, Vector3 to, Color color)
	    {
			drawer.DrawLine(from, to, color, Time.fixedDeltaTime);
	    }

	    public static void DrawLines(this IDrawer drawer, IEnumerable<Vector3> vertices)
	    {
			DrawLines(drawer, vertices, Color.white, Time.fixedDeltaTime);
		}

		public static void DrawLines(this IDrawer drawer, IEnumerable<Vector3> vertices, Color color)
		{
			DrawLines(drawer, vertices, color, Time.fixedDeltaTime);
		}

		/// <summary>
		/// Joins consecutive vertices into an open path: n vertices give n - 1 segments, with none
		/// from the last vertex back to the first. Fewer than two vertices draw nothing, because
		/// the loop bound is then at most zero.
		/// </summary>
		public static void DrawLines(this IDrawer drawer, IEnumerable<Vector3> vertices, Color color, float duration)
	    {
		    List<Vector3> list = new List<Vector3>(vertices);
			for (int i = 0; i < list.Count - 1; i++)
		    {
				drawer.DrawLine(list[i], list[i + 1], color, duration);
		    }
	    }

		public static void DrawAllLines(this IDrawer drawer, IEnumerable<Vector3> vertices)
		{
			DrawAllLines(drawer, vertices, Color.white, Time.fixedDeltaTime);
		}

		public static void DrawAllLines(this IDrawer drawer, IEnumerable<Vector3> vertices, Color color)
		{
			DrawAllLines(drawer, vertices, color, Time.fixedDeltaTime);
		}

		/// <summary>
		/// Draws a segment between every unordered pair of vertices, each pair once because j
		/// starts past i. Four vertices give 4 * 3 / 2 = 6 lines, and the count grows with the
		/// square of the vertex count.
		/// </summary>
		public static void DrawAllLines(this IDrawer drawer, IEnumerable<Vector3> vertices, Color color, float duration)
	    {
		    List<Vector3> list = new List<Vector3>(vertices);
			for (int i = 0; i < list.Count; i++)
		    {
			    for (int j = i + 1; j < list.Count; j++)
			    {
					drawer.DrawLine(list[i], list[j], color, duration);
				}
		    }
	    }

		public static void DrawMesh(this IDrawer drawer, IEnumerable<Vector3> vertices, IEnumerable<int> triangles)
		{
			DrawMesh(drawer, vertices, triangles, Color.white, Time.fixedDeltaTime);
		}

		public static void DrawMesh(this IDrawer drawer, IEnumerable<Vector3> vertices, IEnumerable<int> triangles, Color color)
		{
			DrawMesh(drawer, vertices, triangles, color, Time.fixedDeltaTime);
		}

		/// <summary>
		/// Reads the index list three at a time as triangles and draws each triangle's three edges,
		/// closing back to its first corner. An edge shared by two triangles is drawn twice. With
		/// indices 0,1,2,2,1,3 the loop runs for i = 0 and i = 3.
		/// </summary>
		public static void DrawMesh(this IDrawer drawer, IEnumerable<Vector3> vertices, IEnumerable<int> triangles, Color color, float duration)
	    {
		    List<Vector3> v = new List<Vector3>(vertices);
			List<int> t = new List<int>(triangles);
		    for (int i = 0; i < t.Count - 1; i += 3)
		    {
				drawer.DrawLine(v[t[i]], v[t[i + 1]], color, duration);
				drawer.DrawLine(v[t[i + 1]], v[t[i + 2]], color, duration);
				drawer.DrawLine(v[t[i + 2]], v[t[i]], color, duration);
		    }
	    }

		public static void DrawCross(this IDrawer drawer, Vector3 point, float size)
		{
			DrawCross(drawer, point, size, Color.white, Time.fixedDeltaTime);
		}

		public static void DrawCross(this IDrawer drawer, Vector3 point, float size, Color color)
		{
			DrawCross(drawer, point, size, color, Time.fixedDeltaTime);
		}

		/// <summary>
		/// Each line spans size in total, half on each side of the point, along the world up,
		/// forward and right axes.
		/// </summary>
		public static void DrawCross(this IDrawer drawer, Vector3 point, float size, Color color, float duration)
		{
			drawer.DrawLine(point - Vector3.up * size * 0.5f, point + Vector3.up * size * 0.5f, color, duration);
			drawer.DrawLine(point - Vector3.forward * size * 0.5f, point + Vector3.forward * size * 0.5f, color, duration);
			drawer.DrawLine(point - Vector3.right * size * 0.5f, point + Vector3.right * size * 0.5f, color, duration);
		}

		public static void DrawBounds(this IDrawer drawer, Bounds bounds)
		{
			DrawBounds(drawer, bounds, Color.white, Time.fixedDeltaTime);
		}

		public static void DrawBounds(this IDrawer drawer, Bounds bounds, Color color)
		{
			DrawBounds(drawer, bounds, color, Time.fixedDeltaTime);
		}

		/// <summary>
		/// Draws the 12 edges of the box between its eight corners, each corner being the centre
		/// plus or minus the extents on each axis. The first four calls draw the edges along x, the
		/// next four those along y and the last four those along z. The box stays aligned to the
		/// world axes.
		/// </summary>
		public static void DrawBounds(this IDrawer drawer, Bounds bounds, Color color, float duration)
		{
			drawer.DrawLine(bounds.center + new Vector3( bounds.extents.x,  bounds.extents.y,  bounds.extents.z), bounds.center + new Vector3(-bounds.extents.x,  bounds.extents.y,  bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3( bounds.extents.x, -bounds.extents.y,  bounds.extents.z), bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y,  bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3( bounds.extents.x, -bounds.extents.y, -bounds.extents.z), bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, -bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3( bounds.extents.x,  bounds.extents.y, -bounds.extents.z), bounds.center + new Vector3(-bounds.extents.x,  bounds.extents.y, -bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3( bounds.extents.x,  bounds.extents.y,  bounds.extents.z), bounds.center + new Vector3( bounds.extents.x, -bounds.extents.y,  bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3(-bounds.extents.x,  bounds.extents.y,  bounds.extents.z), bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y,  bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3(-bounds.extents.x,  bounds.extents.y, -bounds.extents.z), bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, -bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3( bounds.extents.x,  bounds.extents.y, -bounds.extents.z), bounds.center + new Vector3( bounds.extents.x, -bounds.extents.y, -bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3( bounds.extents.x,  bounds.extents.y,  bounds.extents.z), bounds.center + new Vector3( bounds.extents.x,  bounds.extents.y, -bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3(-bounds.extents.x,  bounds.extents.y,  bounds.extents.z), bounds.center + new Vector3(-bounds.extents.x,  bounds.extents.y, -bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y,  bounds.extents.z), bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, -bounds.extents.z), color, duration);
			drawer.DrawLine(bounds.center + new Vector3( bounds.extents.x, -bounds.extents.y,  bounds.extents.z), bounds.center + new Vector3( bounds.extents.x, -bounds.extents.y, -bounds.extents.z), color, duration);
		}
	}
}
