/*
 * Sets one layer on a GameObject and on every descendant, including inactive ones. It walks the
 * transform hierarchy breadth-first, using a list as a queue: each step removes the head, sets its
 * layer and appends its children.
 */
using System.Collections.Generic;

using UnityEngine;

namespace MELDENEX
{
    public static class GameObjectExtensions 
    {
        public static void SetHierarchyLayer(this GameObject gameObject, int layer)
        {
            var list = new List<Transform>();

            list.Add(gameObject.transform);

            while (list.Count > 0)
            {
                var item = list[0];

                list.RemoveAt(0);

                {
                    item.gameObject.layer = layer;
                }

                foreach (Transform child in item)
                {
                    list.Add(child);
                }
            }
        }
    }
}
