// Stand-in for Unity's 2D physics (UnityEngine): plain, with no rotation, joints or contact
// solving. Bodies integrate velocity at each fixed step; a falling body stops on top of a solid
// collider; colliders are axis-aligned boxes; a new overlap sends the enter messages; raycasts test
// the boxes. Not Unity's code: a plain stand-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f, drag, angularDrag = 0.05f;
        internal Vector2 force, impulse;
        internal Vector2? moveTarget;

        public Vector2 position => transform.position;
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Force) force += f;
            else impulse += f;
        }
        /// <summary>Moves the body there at the next fixed step.</summary>
        public void MovePosition(Vector2 p) => moveTarget = p;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>The box's size, scaled by the object's scale.</summary>
        public Vector2 size = new Vector2(1, 1);
        public Bounds bounds
        {
            get
            {
                var s = transform.localScale;
                return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
            }
        }
    }
    public class BoxCollider2D : Collider2D { }
    /// <summary>
    /// Circle and polygon colliders have no radius or points here and act as boxes of the inherited
    /// size.
    /// </summary>
    public class CircleCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    /// <summary>
    /// Unlike Unity's RaycastHit2D, this struct has no conversion to bool and no distance or
    /// fraction; a miss shows only as a null collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static int positionIterations = 6;
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        const float Eps = 0.01f;

        static List<Collider2D> Colliders() =>
            Engine.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            foreach (var rb in Engine.objects.Where(g => g && g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null).ToList())
            {
                if (rb.moveTarget.HasValue)
                {
                    rb.velocity = (rb.moveTarget.Value - rb.position) / dt;
                    rb.transform.position = new Vector3(rb.moveTarget.Value.x, rb.moveTarget.Value.y, rb.transform.position.z);
                    rb.moveTarget = null;
                    rb.force = rb.impulse = Vector2.zero;
                    continue;
                }
                rb.velocity += (gravity * rb.gravityScale + rb.force) * dt + rb.impulse;
                rb.velocity *= 1f / (1f + rb.drag * dt);
                rb.force = rb.impulse = Vector2.zero;
                Vector3 pos = rb.transform.position, next = pos + (Vector3)(rb.velocity * dt);
                var own = rb.GetComponent<Collider2D>();
                if (own != null && own.enabled && !own.isTrigger && rb.velocity.y < 0)
                {
                    // A falling body stops on top of the highest solid box it would pass through.
                    float bottom = own.bounds.min.y, newBottom = bottom + next.y - pos.y, half = own.bounds.size.x / 2;
                    float? top = null;
                    foreach (var c in colliders)
                    {
                        if (c.isTrigger || c.gameObject == rb.gameObject) continue;
                        var b = c.bounds;
                        if (b.max.y <= bottom + Eps && b.max.y > newBottom && next.x + half > b.min.x + Eps && next.x - half < b.max.x - Eps
                            && (top == null || b.max.y > top)) top = b.max.y;
                    }
                    if (top.HasValue)
                    {
                        next.y = pos.y + top.Value - bottom;
                        rb.velocity.y = 0;
                    }
                }
                rb.transform.position = next;
            }
            Contacts(Colliders());
        }

        static bool Touch(Bounds a, Bounds b) =>
            a.min.x <= b.max.x + Eps && b.min.x <= a.max.x + Eps && a.min.y <= b.max.y + Eps && b.min.y <= a.max.y + Eps;

        static void Contacts(List<Collider2D> colliders)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any two colliders on different objects can report contact here, unlike
                    // Unity, where at least one of them needs a Rigidbody2D.
                    if (a.gameObject == b.gameObject || !Touch(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b))) entered.Add((a, b));
                }
            contacts = now;
            // Only enter messages are sent: unlike Unity, no Stay or Exit message follows while an
            // overlap lasts or when it ends.
            foreach (var (a, b) in entered)
            {
                if (!a || !b) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Message(a.gameObject, "OnTriggerEnter2D", b);
                    Message(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Message(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Message(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        static void Message(GameObject go, string method, object arg)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb && mb.enabled && go.activeInHierarchy) Engine.Send(mb, method, arg);
        }

        /// <summary>The nearest box on the mask's layers along the ray; a ray that starts inside one hits at its origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float tMin = 0, tMax = distance;
                Vector2 normal = -direction;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                    float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(d) < 1e-6f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tMin) { tMin = t1; normal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d)); }
                    tMax = Math.Min(tMax, t2);
                    miss = tMin > tMax;
                }
                if (miss || tMin >= bestT) continue;
                bestT = tMin;
                best = new RaycastHit2D { collider = c, point = origin + direction * tMin, normal = normal };
            }
            return best;
        }
    }
}
