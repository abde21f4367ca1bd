// Stand-in for the Unity engine (not Unity itself): 2D physics with axis-aligned boxes only: bodies
// moved by velocity and gravity, landing on solid colliders, queries, and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public bool simulated = true, isKinematic;
        public float gravityScale = 1, angularVelocity;
        public Vector2 velocity;
        public Vector2 position {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public bool OverlapPoint(Vector2 point) {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        internal bool Overlaps(Collider2D other) {
            Bounds a = bounds, b = other.bounds;
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        public int OverlapCollider(ContactFilter2D filter, List<Collider2D> results) {
            results.Clear();
            results.AddRange(Physics2D.Colliders().Where(c => c.gameObject != gameObject && Overlaps(c)));
            return results.Count;
        }

        /// <summary>Sweeps this box along direction; hits nearest first, this object's own colliders left out.</summary>
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance) {
            var hits = Physics2D.Sweep(this, bounds.center, bounds.size / 2, direction, distance, 0).Where(h => h.collider.gameObject != gameObject).Take(results.Length).ToArray();
            hits.CopyTo(results, 0);
            return hits.Length;
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = Vector2.one, offset;
        public override Bounds bounds {
            get {
                var s = transform.lossyScale;
                return new Bounds(transform.position + (Vector3)new Vector2(offset.x * s.x, offset.y * s.y),
                    new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y)));
            }
        }
    }

    public struct ContactFilter2D {
        public void NoFilter() { }
    }

    public struct RaycastHit2D {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D {
        const float gravity = -9.81f;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) =>
            Sweep(null, origin, Vector2.zero, direction, distance, 0).FirstOrDefault();

        /// <summary>
        /// The colliders, other than caster, that a box of half size half at origin meets within distance along
        /// direction, nearest first. A start inside a collider hits it at 0 unless deeper than allowedDepth (physics
        /// passes 0.01, so a body that starts inside another slides out of it); a start on an edge hits only when it
        /// goes in.
        /// </summary>
        internal static IEnumerable<RaycastHit2D> Sweep(Collider2D caster, Vector2 origin, Vector2 half, Vector2 direction, float distance, float allowedDepth) {
            direction = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders().Where(c => c != caster)) {
                Vector2 min = c.bounds.min - (Vector3)half, max = c.bounds.max + (Vector3)half;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 2; axis++) {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                    float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (d == 0) {
                        miss |= o <= lo || o >= hi;
                    } else {
                        float t1 = (lo - o) / d, t2 = (hi - o) / d;
                        enter = Mathf.Max(enter, System.Math.Min(t1, t2));
                        exit = System.Math.Min(exit, Mathf.Max(t1, t2));
                    }
                }
                if (!miss && exit > 0 && exit > enter && enter <= distance && (allowedDepth == 0 || enter >= -allowedDepth))
                    hits.Add(new RaycastHit2D { collider = c, distance = Mathf.Max(0, enter) });
            }
            return hits.OrderBy(h => h.distance);
        }

        /// <summary>Moves the bodies, lands them on solid colliders, then sends OnTriggerEnter2D for new trigger overlaps.</summary>
        internal static void Step(float deltaTime) {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated)) {
                if (!body.isKinematic) body.velocity += Vector2.up * gravity * body.gravityScale * deltaTime;
                var move = body.velocity * deltaTime;
                var collider = body.GetComponent<Collider2D>();
                if (!body.isKinematic && collider && collider.enabled && !collider.isTrigger) {
                    // A body rests on a surface only while its centre is over it, so one on a corner tips off.
                    var hit = Sweep(collider, collider.bounds.center, new Vector2(0, collider.bounds.size.y / 2), move, move.magnitude, 0.01f).FirstOrDefault(h => !h.collider.isTrigger && h.collider.gameObject != body.gameObject);
                    if (hit) {
                        move = move.normalized * hit.distance;
                        body.velocity = Vector2.zero;
                    }
                }
                body.position += move;
            }

            var colliders = Colliders().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (Simulated(a) || Simulated(b)) && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair))) {
                if (a) a.gameObject.SendMessage("OnTriggerEnter2D", b);
                if (b) b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static bool Simulated(Collider2D c) => c.TryGetComponent(out Rigidbody2D body) && body.simulated;
    }
}
