// Engine stand-in (see README): plain physics. Each collider covers a box in the world (its size,
// not turned with its object); queries test those boxes, a CharacterController never sinks into a
// collider below it, and a Rigidbody moves by its velocity and reports new contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Queries, character moves and collision events all work from axis-aligned boxes. The boxes of
    /// the active colliders are rebuilt from their transforms each time they are asked for, and
    /// Step moves bodies and raises events once per frame.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public Vector3 center { get; set; }
        internal virtual Vector3 Extents => Vector3.zero;
        /// <summary>
        /// Unity's bounds grow with the transform's scale and enclose the turned shape. This box
        /// ignores scale and keeps the collider's unturned extents, and only its center offset is
        /// rotated.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position + transform.rotation * center, Extents);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
        internal override Vector3 Extents => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector3 Extents => new Vector3(radius, radius, radius);
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        internal override Vector3 Extents => new Vector3(radius, Math.Max(height / 2, radius), radius);
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        internal override Vector3 Extents => new Vector3(radius, Math.Max(height / 2, radius), radius);

        /// <summary>
        /// Unity's Move returns collision flags and also stops at walls and ceilings. This one
        /// returns nothing and only lifts the character out of floors it passes into from above.
        /// </summary>
        public void Move(Vector3 motion)
        {
            float bottom = bounds.min.y;
            transform.position += motion;
            Bounds now = bounds;
            float floor = Physics.Solid(~0).Select(c => c.bounds)
                .Where(b => b.max.y <= bottom + 1e-4f && b.max.y > now.min.y && Math.Abs(b.center.x - now.center.x) < b.extents.x + now.extents.x - 1e-3f
                    && Math.Abs(b.center.z - now.center.z) < b.extents.z + now.extents.z - 1e-3f)
                .Select(b => b.max.y).DefaultIfEmpty(float.NegativeInfinity).Max();
            if (floor > now.min.y)
            {
                transform.position += new Vector3(0, floor - now.min.y, 0);
            }
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing here changes velocity by gravity or drag, unlike a Unity Rigidbody, which falls
        /// under gravity by default.
        /// </summary>
        public Vector3 velocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public enum RigidbodyConstraints
    {
        None = 0, FreezeAll = 126
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5, ["Player"] = 8, ["Moster"] = 9,
        };

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The orientation argument is ignored, unlike Unity, which turns the box by it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
            Query(layerMask, b => Overlap(b, new Bounds(center, halfExtents)));

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Query(layerMask, b => Distance(b, position) <= radius);

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask) =>
            Query(layerMask, b =>
            {
                // The distance from a point of the segment to the box is convex along the segment.
                float lo = 0, hi = 1;
                for (int i = 0; i < 40; i++)
                {
                    float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                    if (Distance(b, point0 + (point1 - point0) * m1) < Distance(b, point0 + (point1 - point0) * m2))
                    {
                        hi = m2;
                    }
                    else
                    {
                        lo = m1;
                    }
                }
                return Distance(b, point0 + (point1 - point0) * lo) <= radius;
            });

        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, maxDistance, ~(1 << 2));

        // Hits a box along the ray within the distance; a box the ray starts inside is not hit.
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Query(layerMask, b =>
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 && near <= maxDistance;
        }).Length > 0;

        static IEnumerable<Collider> All(int layerMask) => PlayerLoop.objects
            .Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
            .SelectMany(g => g.components.OfType<Collider>());

        internal static IEnumerable<Collider> Solid(int layerMask) => All(layerMask).Where(c => !c.isTrigger);

        static Collider[] Query(int layerMask, Func<Bounds, bool> test) => All(layerMask).Where(c => test(c.bounds)).ToArray();

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }

        static float Distance(Bounds b, Vector3 p)
        {
            var q = new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
            return (p - q).magnitude;
        }

        // Moves each Rigidbody by its velocity, then sends OnCollisionEnter to both objects of each
        // pair of solid colliders that touch now and did not before.
        internal static void Step(float deltaTime)
        {
            var bodies = PlayerLoop.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null).ToList();
            foreach (Rigidbody body in bodies.Where(r => r.constraints != RigidbodyConstraints.FreezeAll))
            {
                body.transform.position += body.velocity * deltaTime;
            }
            // Unlike Unity, no OnCollisionStay, OnCollisionExit or trigger message is ever sent,
            // and trigger colliders take no part.
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            foreach (Collider a in bodies.SelectMany(r => r.gameObject.components.OfType<Collider>()).Where(c => !c.isTrigger))
            {
                foreach (Collider b in Solid(~0).Where(c => c.gameObject != a.gameObject && Overlap(a.bounds, c.bounds)))
                {
                    var pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    if (now.Add(pair) && !touching.Contains(pair))
                    {
                        entered.Add(pair);
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in entered)
            {
                Collide(a, b);
                Collide(b, a);
            }
        }

        static void Collide(Collider self, Collider other)
        {
            Bounds s = self.bounds, o = other.bounds;
            var point = new Vector3((Math.Max(s.min.x, o.min.x) + Math.Min(s.max.x, o.max.x)) / 2,
                (Math.Max(s.min.y, o.min.y) + Math.Min(s.max.y, o.max.y)) / 2, (Math.Max(s.min.z, o.min.z) + Math.Min(s.max.z, o.max.z)) / 2);
            Vector3 normal = (s.center - o.center).normalized;
            var collision = new Collision
            {
                gameObject = other.gameObject, collider = other,
                contacts = new[] { new ContactPoint { point = point, normal = normal == Vector3.zero ? Vector3.up : normal } },
            };
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.destroyed && self.gameObject.activeInHierarchy)
                {
                    PlayerLoop.Send(b, "OnCollisionEnter", collision);
                }
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3? destination;
        public float speed { get; set; } = 3.5f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Walks straight toward the destination at speed, facing the way it walks.
        internal override void Tick()
        {
            if (destination is Vector3 target)
            {
                Vector3 way = target - transform.position;
                float step = speed * Time.deltaTime;
                transform.position = way.magnitude <= step ? target : transform.position + way.normalized * step;
                if (new Vector3(way.x, 0, way.z).magnitude > 1e-3f)
                {
                    // The agent faces its way at once and moves at full speed from the first
                    // frame. Unity's agent turns by its angular speed and speeds up by its
                    // acceleration.
                    transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
                }
            }
        }
    }
}
