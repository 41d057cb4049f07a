// Stand-in for the Unity engine's 2D physics (not a physics engine): bodies integrated on the fixed
// step, box colliders as axis-aligned boxes, trigger enter and exit calls, overlap queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float gravityScale = 1f;
        public float mass = 1f;
        public Vector2 velocity;
        Vector2 _force;

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        /// <summary>Moves only a dynamic body: Force acts over the next step, Impulse at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                _force += force;
            }
        }

        /// <summary>
        /// The rotation is set at once in this stub, unlike Unity, where a body's MoveRotation
        /// takes effect during the next physics step.
        /// </summary>
        public void MoveRotation(Quaternion angle) => transform.rotation = angle;

        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + _force / mass) * dt;
            }
            _force = Vector2.zero;
            if (bodyType != RigidbodyType2D.Static)
            {
                transform.position += (Vector3)(velocity * dt);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal virtual Vector2 HalfSize => Vector2.zero;

        /// <summary>
        /// Boxes are compared as axis-aligned rectangles around the transformed offset, so the
        /// object's rotation is ignored; this differs from Unity, where a BoxCollider2D on a
        /// rotated object turns with it.
        /// </summary>
        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = transform.TransformPoint(offset);
            Vector2 b = other.transform.TransformPoint(other.offset);
            return Math.Abs(a.x - b.x) <= HalfSize.x + other.HalfSize.x && Math.Abs(a.y - b.y) <= HalfSize.y + other.HalfSize.y;
        }

        internal float DistanceTo(Vector2 point)
        {
            Vector2 c = transform.TransformPoint(offset);
            float dx = Math.Max(Math.Abs(point.x - c.x) - HalfSize.x, 0);
            float dy = Math.Max(Math.Abs(point.y - c.y) - HalfSize.y, 0);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 HalfSize
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Math.Abs(scale.x) * size.x / 2, Math.Abs(scale.y) * size.y / 2);
            }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(int, int)> _ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Host side: the layer collision matrix.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
            {
                _ignored.Add(key);
            }
            else
            {
                _ignored.Remove(key);
            }
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Colliders().Where(c => c.DistanceTo(point) <= radius).ToArray();

        internal static void Reset()
        {
            _ignored.Clear();
            _touching.Clear();
        }

        static List<Collider2D> Colliders() =>
            Engine.ActiveComponents<Collider2D>().Where(c => c.enabled && !c._destroyed).ToList();

        /// <summary>
        /// Only trigger contacts are found in this stub: solid colliders get no contact response
        /// and pass through each other, and OnTriggerStay2D is never sent, whereas Unity resolves
        /// collisions, sends OnCollisionEnter2D, and sends OnTriggerStay2D on each step that a pair
        /// stays in contact.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (var body in Engine.ActiveComponents<Rigidbody2D>())
            {
                body.Integrate(dt);
            }

            var colliders = Colliders();
            var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    var ba = bodies[a];
                    var bb = bodies[b];
                    bool reports = (a.isTrigger || b.isTrigger) && (ba != null || bb != null) && ba != bb &&
                                   !_ignored.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer)));
                    if (reports && a.Overlaps(b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            var before = _touching;
            _touching = now;
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))))
            {
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
            foreach (var (a, b) in now.Where(p => !before.Contains(p) && !before.Contains((p.Item2, p.Item1))))
            {
                Send(a, "OnTriggerEnter2D", b);
                Send(b, "OnTriggerEnter2D", a);
            }
        }

        /// <summary>Trigger calls reach every script on the collider's object, enabled or not.</summary>
        static void Send(Collider2D to, string method, Collider2D other)
        {
            if (to._destroyed || other._destroyed)
            {
                return;
            }
            foreach (var script in to.gameObject._components.OfType<MonoBehaviour>().ToArray())
            {
                if (!script._destroyed && script._awoken)
                {
                    Engine.Call(script, method, other, true);
                }
            }
        }
    }
}
