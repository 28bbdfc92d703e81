// Stand-in for Unity's 2D physics queries and triggers: colliders as world-space polygons, no rigidbodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // The shape's outlines in local space, offset included.
        internal abstract Vector2[][] LocalPaths();
        // Called once when the collider is added: take the shape of the object's sprite.
        internal abstract void FitToSprite();

        internal Vector2[][] WorldPaths() =>
            LocalPaths().Select(path => path.Select(p => (Vector2)transform.TransformPoint(new Vector3(p.x, p.y, 0))).ToArray()).ToArray();

        public Bounds bounds => Bounds.Around(WorldPaths().SelectMany(p => p).Select(p => new Vector3(p.x, p.y, transform.position.z)).ToArray());

        public bool OverlapPoint(Vector2 point) => WorldPaths().Any(path => Geometry.Inside(path, point));

        // The sprite bounds (local units) of this object's SpriteRenderer, if it has a live sprite.
        internal bool SpriteBounds(out Bounds b)
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            b = sr && sr.sprite ? sr.sprite.bounds : default;
            return sr && sr.sprite;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2[][] LocalPaths()
        {
            Vector2 o = offset, h = size * 0.5f;
            return new[] { new[] { o - h, o + new Vector2(h.x, -h.y), o + h, o + new Vector2(-h.x, h.y) } };
        }

        internal override void FitToSprite()
        {
            if (SpriteBounds(out Bounds b)) { size = b.size; offset = b.center; }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Vector2[][] LocalPaths()
        {
            // The circle is a 24-sided polygon here, so hits and overlaps near its rim differ
            // slightly from Unity's exact circle.
            Vector2[] path = new Vector2[24];
            for (int i = 0; i < path.Length; i++)
            {
                float a = i * 2 * MathF.PI / path.Length;
                path[i] = offset + new Vector2(MathF.Cos(a), MathF.Sin(a)) * radius;
            }
            return new[] { path };
        }

        internal override void FitToSprite()
        {
            if (SpriteBounds(out Bounds b)) { radius = Math.Max(b.extents.x, b.extents.y); offset = b.center; }
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        Vector2[] path = Square(new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f));

        static Vector2[] Square(Vector2 lo, Vector2 hi) => new[] { lo, new Vector2(hi.x, lo.y), hi, new Vector2(lo.x, hi.y) };

        public Vector2[] points { get => (Vector2[])path.Clone(); set => path = (Vector2[])value.Clone(); }

        internal override Vector2[][] LocalPaths() => new[] { path.Select(p => p + offset).ToArray() };

        internal override void FitToSprite()
        {
            if (SpriteBounds(out Bounds b)) path = Square(b.min, b.max);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public float distance { get; set; }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        /// <summary>
        /// Only Unity's built-in layer names resolve here; a layer defined by the project gives -1.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(builtIn, layerName);
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Live() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();

        /// <summary>
        /// No layer mask applies: colliders on the Ignore Raycast layer are found too, unlike
        /// Unity, whose default mask leaves that layer out.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point) => Live().Where(c => c.OverlapPoint(point)).ToArray();

        /// <summary>
        /// No layer mask or distance limit: every enabled collider is tested, including those on
        /// the Ignore Raycast layer, which Unity's default mask skips.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            Vector2 d = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live())
            {
                Vector2[][] paths = c.WorldPaths();
                float t = paths.Any(p => Geometry.Inside(p, origin)) ? 0
                    : d == Vector2.zero ? float.PositiveInfinity
                    : paths.SelectMany(p => p.Select((a, i) => Geometry.RayHit(origin, d, a, p[(i + 1) % p.Length]))).DefaultIfEmpty(float.PositiveInfinity).Min();
                if (!float.IsPositiveInfinity(t)) hits.Add(new RaycastHit2D { collider = c, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // Once a frame: OnTriggerEnter2D/OnTriggerExit2D to both objects of each pair of colliders (one a trigger)
        // that began or stopped overlapping.
        internal static void Step()
        {
            // Trigger pairs need no Rigidbody2D here, whereas Unity sends trigger messages only
            // when at least one collider of the pair has a rigidbody; OnTriggerStay2D is never
            // sent.
            Collider2D[] all = Live().ToArray();
            Vector2[][][] shapes = all.Select(c => c.WorldPaths()).ToArray();
            Rect[] boxes = shapes.Select(Geometry.Box).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject
                        && boxes[i].Overlaps(boxes[j]) && Geometry.Overlap(shapes[i], shapes[j]))
                    {
                        now.Add((all[i], all[j]));
                        now.Add((all[j], all[i]));
                    }
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach ((Collider2D a, Collider2D b) in before.Where(p => !now.Contains(p)).ToArray()) Send(a, "OnTriggerExit2D", b);
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !before.Contains(p)).ToArray()) Send(a, "OnTriggerEnter2D", b);
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to && to.gameObject.activeInHierarchy) to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }

    static class Geometry
    {
        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        // Even-odd rule, so concave outlines work.
        internal static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }

        // Distance along the unit ray o + d t to the segment ab, or +infinity.
        internal static float RayHit(Vector2 o, Vector2 d, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float den = Cross(d, e);
            if (Math.Abs(den) < 1e-9f) return float.PositiveInfinity;
            float t = Cross(a - o, e) / den, s = Cross(a - o, d) / den;
            return t >= 0 && s >= 0 && s <= 1 ? t : float.PositiveInfinity;
        }

        static bool SegmentsCross(Vector2 p, Vector2 p2, Vector2 q, Vector2 q2)
        {
            Vector2 r = p2 - p, s = q2 - q;
            float den = Cross(r, s);
            if (Math.Abs(den) < 1e-9f) return false;
            float t = Cross(q - p, s) / den, u = Cross(q - p, r) / den;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1;
        }

        static bool Overlap(Vector2[] a, Vector2[] b) =>
            a.Length > 0 && b.Length > 0 && (Inside(b, a[0]) || Inside(a, b[0]) ||
            a.Where((p, i) => b.Where((q, j) => SegmentsCross(p, a[(i + 1) % a.Length], q, b[(j + 1) % b.Length])).Any()).Any());

        internal static bool Overlap(Vector2[][] a, Vector2[][] b) => a.Any(p => b.Any(q => Overlap(p, q)));

        internal static Rect Box(Vector2[][] s)
        {
            Bounds b = Bounds.Around(s.SelectMany(p => p).Select(p => (Vector3)p).DefaultIfEmpty().ToArray());
            return new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
        }
    }
}
