// Stand-in for LINQ to GameObject (Unity.Linq): Children(), Descendants() and Destroy() on sequences.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Builds a list at the call, where the library enumerates lazily.
        /// </summary>
        public static IEnumerable<GameObject> Children(this GameObject origin) =>
            origin.transform.Cast<Transform>().Select(t => t.gameObject).ToList();

        public static IEnumerable<GameObject> Descendants(this GameObject origin) =>
            origin.Children().SelectMany(c => c.Descendants().Prepend(c)).ToList();

        public static void Destroy(this IEnumerable<GameObject> source, bool useDestroyImmediate = false)
        {
            foreach (var g in source.ToList())
            {
                if (g == null) continue;
                if (useDestroyImmediate) Object.DestroyImmediate(g); else Object.Destroy(g);
            }
        }
    }
}
