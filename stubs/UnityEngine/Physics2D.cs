// Stand-in for the Unity engine, which is not rebuilt here: 2D colliders and queries, layers, the orthographic Camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Every collider is a convex point set in world space (one point, a segment or a polygon) swept by a radius.
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal abstract Vector2[] Shape(out float r);
        // As in the engine, a disabled collider or one on an inactive object has an empty box.
        public Bounds bounds => enabled && gameObject.activeInHierarchy ? Box(Shape(out float r), r, transform.position.z) : default;
        internal static Bounds Box(Vector2[] p, float r, float z)
        {
            float x0 = p.Min(v => v.x) - r, x1 = p.Max(v => v.x) + r, y0 = p.Min(v => v.y) - r, y1 = p.Max(v => v.y) + r;
            return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, z), new Vector3(x1 - x0, y1 - y0, 0));
        }
        public bool OverlapPoint(Vector2 point) => Distance(point) <= 0;
        internal float Distance(Vector2 p) => Physics2D.Gap(new[] { p }, Shape(out float r)) - r;
        internal Vector2 World(float x, float y) => transform.TransformPoint(new Vector3(offset.x + x, offset.y + y));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2[] Shape(out float r)
        {
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new[] { World(0, 0) };
        }
    }

    /// <summary>
    /// Always a vertical capsule. Unlike Unity's CapsuleCollider2D it has no direction setting, so
    /// a horizontal capsule cannot be modelled here.
    /// </summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1);
        internal override Vector2[] Shape(out float r)
        {
            Vector3 s = transform.lossyScale;
            r = size.x * Math.Abs(s.x) / 2;
            float half = Math.Max(0, size.y / 2 - (s.y == 0 ? 0 : r / Math.Abs(s.y)));
            return new[] { World(0, -half), World(0, half) };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2[] Shape(out float r)
        {
            float x = size.x / 2, y = size.y / 2;
            r = 0;
            return new[] { World(-x, -y), World(x, -y), World(x, y), World(-x, y) };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
    }

    /// <summary>
    /// Layer names come from this fixed table, not from the project's layer settings as in Unity.
    /// Any name not in it gives -1, which GetMask drops.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "Impassable" };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public static class Physics2D
    {
        const int DefaultLayers = ~4;

        /// <summary>
        /// Queries read each collider's current transform, so a moved object is hit at once. Unity
        /// queries its physics world, which picks up transform changes only on a sync or simulation
        /// step.
        /// </summary>
        internal static IEnumerable<Collider2D> Live(int mask) =>
            Host.Live().Where(g => g.activeInHierarchy && (mask & 1 << g.layer) != 0).SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled);

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultLayers) => Live(layerMask).FirstOrDefault(c => c.OverlapPoint(point));
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultLayers) =>
            Live(layerMask).Where(c => c.Distance(point) <= radius).ToArray();
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultLayers) =>
            Cast(start, 0, (end - start).normalized, (end - start).magnitude, layerMask);
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask = DefaultLayers) =>
            Cast(origin, radius, direction.normalized, distance, layerMask);

        static RaycastHit2D[] Cast(Vector2 o, float radius, Vector2 d, float length, int mask)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live(mask).ToList())
            {
                // Distance from the moving centre to the collider is convex along the path: find its minimum, then the first entry before it.
                float F(float s) => c.Distance(o + d * s) - radius;
                float lo = 0, hi = Math.Max(0, length), inside = F(0) <= 0 ? 0 : F(hi) <= 0 ? hi : -1;
                for (int i = 0; i < 60 && inside < 0; i++)
                {
                    float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3, f1 = F(m1), f2 = F(m2);
                    if (f1 <= 0) inside = m1; else if (f2 <= 0) inside = m2; else if (f1 <= f2) hi = m2; else lo = m1;
                }
                if (inside < 0) continue;
                float first = inside;
                for (float a = 0, i = 0; first > 0 && i < 40; i++)
                {
                    float m = (a + first) / 2;
                    if (F(m) <= 0) first = m; else a = m;
                }
                hits.Add(new RaycastHit2D { collider = c, distance = first });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        internal static float PointSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude, t = l < 1e-12f ? 0 : Math.Clamp(Vector3.Dot(p - a, ab) / l, 0, 1);
            return (p - (a + ab * t)).magnitude;
        }
        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static bool Inside(Vector2 p, Vector2[] poly)
        {
            if (poly.Length < 3) return false;
            int sign = 0;
            for (int i = 0; i < poly.Length; i++)
            {
                int c = Math.Sign(Cross(poly[(i + 1) % poly.Length] - poly[i], p - poly[i]));
                if (c != 0 && sign != 0 && c != sign) return false;
                if (c != 0) sign = c;
            }
            return true;
        }
        // Distance between two convex point sets (0 when they overlap).
        internal static float Gap(Vector2[] p, Vector2[] q)
        {
            if (Inside(p[0], q) || Inside(q[0], p)) return 0;
            float m = float.MaxValue;
            for (int i = 0; i < p.Length; i++)
                for (int j = 0; j < q.Length; j++)
                {
                    Vector2 a = p[i], b = p[(i + 1) % p.Length], c = q[j], d = q[(j + 1) % q.Length];
                    if (Cross(b - a, c - a) * Cross(b - a, d - a) < 0 && Cross(d - c, a - c) * Cross(d - c, b - c) < 0) return 0;
                    m = Math.Min(m, Math.Min(Math.Min(PointSegment(a, c, d), PointSegment(b, c, d)), Math.Min(PointSegment(c, a, b), PointSegment(d, a, b))));
                }
            return m;
        }
    }

    /// <summary>
    /// Both screen conversions always map orthographically and never read the orthographic flag.
    /// Unity projects through the perspective frustum when that flag is false.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public static Camera main => Host.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .SelectMany(g => g.comps.OfType<Camera>()).FirstOrDefault(c => c.enabled);
        float Unit => 2 * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + transform.rotation * new Vector3((position.x - Screen.width / 2f) * Unit, (position.y - Screen.height / 2f) * Unit, position.z);
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(v.x / Unit + Screen.width / 2f, v.y / Unit + Screen.height / 2f, v.z);
        }
    }
}
