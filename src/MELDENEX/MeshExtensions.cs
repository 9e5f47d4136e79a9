/*
 * Builds a local-space box around the meshes of a GameObject and its children. Each mesh's min and
 * max corners are mapped to world space and then back into the root's space. The box starts at the
 * origin with zero size, so the origin is always inside it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MELDENEX
{
	public static class MeshExtensions 
	{
		public static Bounds GetMeshBounds(this GameObject gameObject, bool includeInactive = false)
		{
			Bounds bounds = new Bounds();

			var list = new List<MeshFilter>(gameObject.GetComponentsInChildren<MeshFilter>(includeInactive));

			foreach (var filter in list)
			{
				var min = gameObject.transform.InverseTransformPoint(filter.transform.TransformPoint(filter.sharedMesh.bounds.min));
				var max = gameObject.transform.InverseTransformPoint(filter.transform.TransformPoint(filter.sharedMesh.bounds.max));
				bounds.Encapsulate(min);
				bounds.Encapsulate(max);
			}

			return bounds;
		}
	}
}
