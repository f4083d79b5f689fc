// Stand-in for the Unity engine (no engine here): 2D bodies, colliders as axis-aligned boxes, contacts and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1f;
        private Vector2 vel;
        internal Vector2? move;
        internal bool asleep;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public Vector2 velocity { get { return vel; } set { vel = value; asleep = false; } }
        public void MovePosition(Vector2 p) { move = p; asleep = false; }
        public void WakeUp() { asleep = false; }
        public void Sleep() { asleep = true; }

        /// <summary>
        /// Kinematic bodies move here only through MovePosition, while Unity moves a kinematic
        /// Rigidbody2D by its velocity each step, without gravity.
        /// </summary>
        internal void Step(float dt)
        {
            if (move.HasValue) position = move.Value;
            else if (!isKinematic && !asleep)
            {
                vel += Physics2D.gravity * gravityScale * dt;
                position += vel * dt;
            }
            move = null;
        }

        internal void Push(Vector2 d, Vector2 n)
        {
            position += d;
            float into = Vector2.Dot(vel, n);
            if (into < 0f) vel -= n * into;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        internal abstract Vector2 Size { get; }
        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();

        /// <summary>
        /// Rotation is ignored, and each axis is scaled separately. Unity's bounds cover the
        /// rotated shape, and a circle's radius is scaled by the larger of the absolute x and y
        /// scales.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.TransformPoint(offset);
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(Size.x * Mathf.Abs(s.x), Size.y * Mathf.Abs(s.y), 0f));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Size => new Vector2(radius * 2f, radius * 2f);
    }

    /// <summary>
    /// The capsule is treated as its bounding box, and direction has no effect, unlike Unity's
    /// rounded capsule.
    /// </summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction;
        internal override Vector2 Size => size;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Transform transform;
        public Rigidbody2D rigidbody;
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 point, normal;

        public Rigidbody2D rigidbody => collider != null ? collider.body : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        private static readonly bool[,] ignoredLayers = new bool[32, 32];
        private static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { ignoredLayers[a, b] = ignoredLayers[b, a] = ignore; }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static void ResetState()
        {
            contacts.Clear();
            ignored.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            gravity = new Vector2(0f, -9.81f);
        }

        private static List<Collider2D> Colliders() => Host.Live<Collider2D>().FindAll(c => c.enabled);

        private static bool Dynamic(Rigidbody2D b) => b != null && !b.isKinematic;

        // Overlap on each axis (negative: gap) and the unit axis of least overlap pointing from b towards a.
        private static Vector2 Overlap(Bounds a, Bounds b, out Vector2 normal)
        {
            Vector3 d = a.center - b.center;
            var o = new Vector2(a.extents.x + b.extents.x - Mathf.Abs(d.x), a.extents.y + b.extents.y - Mathf.Abs(d.y));
            normal = o.x < o.y ? new Vector2(Mathf.Sign(d.x), 0f) : new Vector2(0f, Mathf.Sign(d.y));
            return o;
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D rb in Host.Live<Rigidbody2D>()) rb.Step(dt);

            List<Collider2D> cs = Colliders();
            var bodies = cs.Select(c => c.body).ToArray();
            var boxes = cs.Select(c => c.bounds).ToArray();
            var found = new List<(Collider2D a, Collider2D b, Vector2 n, bool solid)>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cs.Count; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < cs.Count; j++)
                {
                    if (j == i || bodies[j] == bodies[i] || (bodies[j] != null && j < i)) continue;
                    Vector2 o = Overlap(boxes[i], boxes[j], out Vector2 n);
                    if (o.x < -0.01f || o.y < -0.01f) continue;
                    Collider2D a = cs[i], b = cs[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool solid = !trigger && !ignoredLayers[a.gameObject.layer, b.gameObject.layer]
                        && !ignored.Contains((a, b)) && (Dynamic(bodies[i]) || Dynamic(bodies[j]));
                    if (!trigger && !solid) continue;
                    now.Add((a, b));
                    found.Add((a, b, n, solid));
                }
            }

            foreach (var p in found)
            {
                if (!p.solid) continue;
                Rigidbody2D ra = p.a.body, rb = p.b.body;
                Vector2 o = Overlap(p.a.bounds, p.b.bounds, out Vector2 n);
                if (o.x <= 0f || o.y <= 0f) continue;
                float depth = Mathf.Min(o.x, o.y) * (Dynamic(ra) && Dynamic(rb) ? 0.5f : 1f);
                if (Dynamic(ra)) ra.Push(n * depth, n);
                if (Dynamic(rb)) rb.Push(n * -depth, -n);
            }

            // Only Enter messages are sent, when a pair first touches. Unity also sends
            // OnCollisionStay2D, OnCollisionExit2D, OnTriggerStay2D and OnTriggerExit2D, none of
            // which this stub raises.
            foreach (var p in found)
            {
                if (contacts.Contains((p.a, p.b)) || contacts.Contains((p.b, p.a))) continue;
                if (p.solid)
                {
                    Notify(p.a, Hit(p.b, p.n));
                    Notify(p.b, Hit(p.a, Vector2.zero - p.n));
                }
                else
                {
                    Notify(p.a, p.b);
                    Notify(p.b, p.a);
                }
            }
            contacts = now;
        }

        private static Collision2D Hit(Collider2D other, Vector2 normal)
        {
            Rigidbody2D rb = other.body;
            GameObject go = rb != null ? rb.gameObject : other.gameObject;
            return new Collision2D { gameObject = go, transform = go.transform, rigidbody = rb, collider = other,
                contacts = new[] { new ContactPoint2D { normal = normal } } };
        }

        private static void Notify(Collider2D c, object arg)
        {
            string message = arg is Collision2D ? "OnCollisionEnter2D" : "OnTriggerEnter2D";
            Host.Send(c.gameObject, message, arg);
            Rigidbody2D rb = c.body;
            if (rb != null && rb.gameObject != c.gameObject) Host.Send(rb.gameObject, message, arg);
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask) =>
            Cast(origin, Vector2.zero, direction, results, distance, layerMask);

        /// <summary>
        /// The circle is swept as a square of half size radius, so hits near the corners are
        /// reported where Unity's round cast would miss.
        /// </summary>
        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask) =>
            Cast(origin, new Vector2(radius, radius), direction, results, distance, layerMask);

        /// <summary>
        /// capsuleDirection and angle are ignored, and an axis-aligned box of the given size is
        /// swept instead.
        /// </summary>
        public static int CapsuleCastNonAlloc(Vector2 origin, Vector2 size, CapsuleDirection2D capsuleDirection, float angle, Vector2 direction,
            RaycastHit2D[] results, float distance, int layerMask) => Cast(origin, size * 0.5f, direction, results, distance, layerMask);

        /// <summary>
        /// angle is ignored, so the box is always axis-aligned, unlike Unity, which rotates it.
        /// </summary>
        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask)
        {
            var box = new Bounds(point, size);
            int count = 0;
            foreach (Collider2D c in Queried(layerMask))
            {
                if (count == results.Length) break;
                if (c.bounds.Intersects(box)) results[count++] = c;
            }
            return count;
        }

        /// <summary>
        /// Trigger colliders are always skipped by queries here. Unity includes them while
        /// Physics2D.queriesHitTriggers is true, which is its default.
        /// </summary>
        private static IEnumerable<Collider2D> Queried(int layerMask) =>
            Colliders().Where(c => !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0);

        // A box of half size h swept from origin along direction: a ray against each collider grown by h.
        private static int Cast(Vector2 origin, Vector2 h, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Queried(layerMask))
            {
                Bounds b = c.bounds;
                Vector2 e = (Vector2)b.extents + h, rel = origin - (Vector2)b.center;
                float t;
                Vector2 n = -d;
                if (Mathf.Abs(rel.x) < e.x && Mathf.Abs(rel.y) < e.y) t = 0f;
                else
                {
                    float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                    bool miss = false;
                    for (int k = 0; k < 2; k++)
                    {
                        float r = k == 0 ? rel.x : rel.y, dk = k == 0 ? d.x : d.y, ek = k == 0 ? e.x : e.y;
                        if (dk == 0f) { miss |= Mathf.Abs(r) >= ek; continue; }
                        float t1 = (-ek - r) / dk, t2 = (ek - r) / dk;
                        if (Mathf.Min(t1, t2) > tMin)
                        {
                            tMin = Mathf.Min(t1, t2);
                            n = k == 0 ? new Vector2(-Mathf.Sign(dk), 0f) : new Vector2(0f, -Mathf.Sign(dk));
                        }
                        tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                    }
                    if (miss || tMin < 0f || tMin > tMax || tMin > distance) continue;
                    t = tMin;
                }
                hits.Add(new RaycastHit2D { collider = c, distance = t, normal = n, point = origin + d * t - Vector2.Scale(n, h) });
            }
            int count = 0;
            foreach (RaycastHit2D hit in hits.OrderBy(x => x.distance).Take(results.Length)) results[count++] = hit;
            return count;
        }
    }
}
