// Stand-in for Unity's 2D physics queries: colliders, Physics2D.Raycast and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> All = new List<Collider2D>();

        protected Collider2D() => All.Add(this);

        public abstract Bounds bounds { get; }

        // Distance along the unit direction d (zero: the point o only) at which the ray from o enters the shape, or -1.
        internal abstract float Enter(Vector2 o, Vector2 d);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        float WorldRadius => radius * Math.Max(Math.Abs(transform.LossyScale.x), Math.Abs(transform.LossyScale.y));

        public override Bounds bounds => new Bounds(transform.position, new Vector3(2 * WorldRadius, 2 * WorldRadius, 0));

        internal override float Enter(Vector2 o, Vector2 d)
        {
            Vector2 oc = o - (Vector2)transform.position;
            float r = WorldRadius, b = oc.x * d.x + oc.y * d.y, c = oc.sqrMagnitude - r * r;
            if (c <= 0)
            {
                return 0;
            }
            float disc = b * b - c;
            return disc < 0 || b > 0 ? -1 : -b - MathF.Sqrt(disc);
        }
    }

    // Taken as a 1x1 box scaled by the object's scale.
    public class PolygonCollider2D : Collider2D
    {
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.LossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }

        internal override float Enter(Vector2 o, Vector2 d)
        {
            Bounds b = bounds;
            float tMin = 0, tMax = float.PositiveInfinity;
            foreach (var (oi, di, lo, hi) in new[] { (o.x, d.x, b.min.x, b.max.x), (o.y, d.y, b.min.y, b.max.y) })
            {
                if (di == 0)
                {
                    if (oi < lo || oi > hi)
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            return tMin <= tMax ? tMin : -1;
        }
    }

    /// <summary>
    /// Carries only the collider and its transform; Unity's RaycastHit2D also gives the point,
    /// normal, distance and fraction of the hit.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Collider2D.All.RemoveAll(c => c == null);
            Vector2 d = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Collider2D.All)
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || ((1 << c.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                float t = c.Enter(origin, d);
                if (t >= 0 && t <= distance && t < bestT)
                {
                    bestT = t;
                    best.collider = c;
                }
            }
            return best;
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.OnReset += Collider2D.All.Clear;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed here, with nine slots; Unity reads them from the project's tag and
        /// layer settings, up to 32 layers.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Food" };

        public static int NameToLayer(string name) => Array.IndexOf(names, name);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
