// Stand-in for UnityEngine: Physics2D point queries and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            var result = new List<Collider2D>();
            foreach (GameObject go in EngineHost.s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled && c.OverlapPoint(point))
                    {
                        result.Add(c);
                    }
                }
            }
            return result.ToArray();
        }
    }

    public struct LayerMask
    {
        private static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            // Only the built-in layer names are known, so a layer named in project settings gives
            // -1 here, unlike Unity.
            return layerName == "" ? -1 : System.Array.IndexOf(s_names, layerName);
        }
    }
}
