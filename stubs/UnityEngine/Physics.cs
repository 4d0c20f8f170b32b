// Stand-in for Unity's Physics raycasts, Collider, BoxCollider, RaycastHit and LayerMask (engine not rebuilt here)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        public Collider() { all.Add(this); }
        public bool enabled { get; set; } = true;

        // The world box: centre and half size (a plain collider is a 1x1x1 box scaled with its object).
        internal virtual void Box(out Vector3 centre, out Vector3 half)
        {
            centre = transform.position;
            Vector3 s = transform.lossyScale;
            half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override void Box(out Vector3 centre, out Vector3 half)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            centre = transform.TransformPoint(center);
            half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;
        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Vector3 point => m_Point;
        public float distance => m_Distance;
        /// <summary>
        /// Always Vector3.back here; Unity gives the normal of the surface the ray struck.
        /// </summary>
        public Vector3 normal => Vector3.back;
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // The nearest active, enabled collider whose box the ray passes through.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            Vector3 dir = ray.direction;
            Collider.all.RemoveAll(c => c.destroyed);
            foreach (var col in Collider.all.ToArray())
            {
                var go = col.gameObject;
                if (!col.enabled || go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                col.Box(out Vector3 c, out Vector3 half);
                // Only each box's lowest-z face is tested, so a ray with no z component hits
                // nothing, where Unity tests every face.
                if (Math.Abs(dir.z) < 1e-6f) continue;
                float d = (c.z - half.z - ray.origin.z) / dir.z;
                // If that face lies behind the origin, the hit falls on the box's centre plane, so
                // a ray starting inside a box still hits it, unlike Unity.
                if (d < 0) d = (c.z - ray.origin.z) / dir.z;
                if (d < 0 || d > maxDistance || (hit && d >= hitInfo.m_Distance)) continue;
                Vector3 p = ray.GetPoint(d);
                if (Math.Abs(p.x - c.x) > half.x || Math.Abs(p.y - c.y) > half.y) continue;
                hit = true;
                hitInfo = new RaycastHit { m_Collider = col, m_Point = p, m_Distance = d };
            }
            return hit;
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "Sheeps" };
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        // Built-in layers keep Unity's numbers; "Sheeps" is 9 (the map's raycasts take layers 9 and 10); other names
        // get the free user layers from 8 on, in the order they are first named.
        public static int NameToLayer(string layerName)
        {
            // Unity gives -1 for a name missing from its layer settings.
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            for (i = 8; i < 32; i++)
            {
                if (i == names.Count) names.Add("");
                if (names[i] == "") { names[i] = layerName; return i; }
            }
            return -1;
        }
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}
