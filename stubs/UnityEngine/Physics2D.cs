// Stand-in for Unity's 2D physics (UnityEngine.Physics2DModule): bodies moved by their velocity each
// fixed step and stopped by solid colliders without a body, box colliders, OnTriggerEnter2D and
// OnCollisionEnter2D when a contact starts, and CircleCastAll.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each fixed step, Simulate moves bodies by their velocity and sweeps their solid boxes
    /// against solid colliders without a body to cut each move short. It then compares overlapping
    /// or blocked pairs with last step's contacts and sends enter messages for new pairs.
    /// </summary>
    public class Rigidbody2D : Component
    {
        internal Vector2 _force;

        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force) => _force += force;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Vector2 offset { get; set; }
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const float _skin = 1e-4f;
        static HashSet<(int, int)> _contacts = new HashSet<(int, int)>();

        internal static void Reset() => _contacts.Clear();

        static List<Collider2D> Colliders() => Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

        internal static void Simulate(float deltaTime)
        {
            var colliders = Colliders();
            var blocked = new HashSet<(Collider2D, Collider2D)>();
            var bodies = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList();
            var moving = new HashSet<GameObject>(bodies.Select(b => b.gameObject));
            // Colliders on other bodies never stop a body here, unlike Unity, where two dynamic
            // bodies collide.
            var solids = colliders.Where(c => !c.isTrigger && !moving.Contains(c.gameObject)).ToList();
            foreach (var body in bodies)
            {
                // Force acts with unit mass and no gravity here, whereas Unity also adds gravity
                // scaled by gravityScale.
                body.velocity += body._force * deltaTime;
                body._force = Vector2.zero;
                Vector2 delta = body.velocity * deltaTime;
                float distance = delta.magnitude;
                if (distance == 0)
                {
                    continue;
                }
                float travel = distance;
                foreach (var own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                {
                    foreach (var other in solids)
                    {
                        float hit = Sweep(own.bounds.center, own.bounds.extents, delta / distance, distance, other.bounds);
                        if (hit >= -_skin)
                        {
                            travel = Math.Min(travel, Math.Max(0, hit - _skin));
                            blocked.Add((own, other));
                        }
                    }
                }
                body.transform.position += (Vector3)(delta / distance * travel);
                if (travel < distance)
                {
                    // Any block stops the body entirely here, whereas Unity keeps the velocity
                    // part along the surface.
                    body.velocity = Vector2.zero;
                }
            }

            var contacts = new HashSet<(int, int)>();
            var started = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (!moving.Contains(a.gameObject) && !moving.Contains(b.gameObject)))
                    {
                        continue;
                    }
                    if (Overlap(a.bounds, b.bounds) || blocked.Contains((a, b)) || blocked.Contains((b, a)))
                    {
                        contacts.Add((a._id, b._id));
                        if (!_contacts.Contains((a._id, b._id)))
                        {
                            started.Add((a, b));
                        }
                    }
                }
            }
            _contacts = contacts;

            foreach (var (a, b) in started)
            {
                if (!a.enabled || !b.enabled)
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var collider in Colliders())
            {
                var bounds = collider.bounds;
                // The circle is swept as a square with half size radius, so hits near box corners
                // come earlier than in Unity's true circle cast.
                float hit = Sweep(origin, new Vector2(radius, radius), direction, distance, bounds);
                if (hit != float.NegativeInfinity)
                {
                    hit = Math.Max(0, hit);
                    Vector2 center = origin + direction * hit;
                    var point = new Vector2(Mathf.Clamp(center.x, bounds.min.x, bounds.max.x), Mathf.Clamp(center.y, bounds.min.y, bounds.max.y));
                    hits.Add(new RaycastHit2D { collider = collider, distance = hit, point = point });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        /// <summary>
        /// How far a box of these half extents moves from center along direction before it meets
        /// target: negative when it starts inside, negative infinity when it misses within distance.
        /// </summary>
        static float Sweep(Vector2 center, Vector2 extents, Vector2 direction, float distance, Bounds target)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float from = axis == 0 ? center.x : center.y;
                float step = axis == 0 ? direction.x : direction.y;
                float min = (axis == 0 ? target.min.x - extents.x : target.min.y - extents.y);
                float max = (axis == 0 ? target.max.x + extents.x : target.max.y + extents.y);
                if (Math.Abs(step) < 1e-9f)
                {
                    if (from <= min || from >= max)
                    {
                        return float.NegativeInfinity;
                    }
                    continue;
                }
                float t1 = (min - from) / step, t2 = (max - from) / step;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit && exit > 0 && enter <= distance ? enter : float.NegativeInfinity;
        }
    }
}
