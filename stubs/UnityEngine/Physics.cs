// Stand-in for the Unity engine, not Unity itself: a simple 2D physics of axis-aligned boxes with
// gravity, forces, push-out, friction, trigger messages and the queries the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 force;
        internal Vector2? moveTarget;
        internal bool grounded;

        public Vector2 velocity { get; set; }

        public float mass { get; set; } = 1f;

        public float gravityScale { get; set; } = 1f;

        public bool isKinematic { get; set; }

        public RigidbodyConstraints2D constraints { get; set; }

        private Vector2 bodyPosition;
        private Vector2 syncedPosition;
        private bool hasSynced;

        /// <summary>
        /// The body's own position: a script that moves the transform moves the body only at the next
        /// physics step, as Unity syncs transforms; setting this moves both at once.
        /// </summary>
        public Vector2 position
        {
            get
            {
                if (!hasSynced) SyncFromTransform();
                return bodyPosition;
            }
            set
            {
                bodyPosition = value;
                transform.position = new Vector3(value.x, value.y, transform.position.z);
                syncedPosition = value;
                hasSynced = true;
            }
        }

        internal void SyncFromTransform()
        {
            Vector2 moved = transform.position;
            if (!hasSynced || moved.x != syncedPosition.x || moved.y != syncedPosition.y)
            {
                bodyPosition = moved;
                syncedPosition = moved;
                hasSynced = true;
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }

        public void MovePosition(Vector2 position)
        {
            moveTarget = position;
        }

        internal bool IsFrozen(int axis)
        {
            return (constraints & (axis == 0 ? RigidbodyConstraints2D.FreezePositionX : RigidbodyConstraints2D.FreezePositionY)) != 0;
        }

        internal bool IsDynamic => !isKinematic && gameObject.activeInHierarchy;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();

        internal virtual Rect2 Bounds => new Rect2(transform.position, Vector2.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        public Vector2 offset { get; set; }

        internal override Rect2 Bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 center = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
                return new Rect2(center, new Vector2(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)));
            }
        }
    }

    /// <summary>
    /// An axis-aligned box: centre and full size.
    /// </summary>
    internal struct Rect2
    {
        public Vector2 center;
        public Vector2 size;

        public Rect2(Vector2 center, Vector2 size)
        {
            this.center = center;
            this.size = size;
        }

        public float Min(int axis) => axis == 0 ? center.x - size.x / 2f : center.y - size.y / 2f;

        public float Max(int axis) => axis == 0 ? center.x + size.x / 2f : center.y + size.y / 2f;

        /// <summary>
        /// How deep the two boxes go into each other on an axis; touching is 0, apart is negative.
        /// </summary>
        public float Overlap(Rect2 other, int axis)
        {
            return Math.Min(Max(axis), other.Max(axis)) - Math.Max(Min(axis), other.Min(axis));
        }

        public bool Overlaps(Rect2 other)
        {
            return Overlap(other, 0) > Physics2D.Skin && Overlap(other, 1) > Physics2D.Skin;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// Each new name gets the next free user layer, from 8 on, and keeps it.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out int layer))
            {
                // Unity gives -1 for a name that is no layer; here every new name gets one. Only
                // Default is known beforehand, so built-in names such as Ignore Raycast get fresh
                // numbers rather than Unity's.
                layer = 7 + layers.Count;
                layers[layerName] = layer;
            }
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                mask |= 1 << NameToLayer(layerName);
            }
            return mask;
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Overlaps no deeper than this count as touching.
        /// </summary>
        internal const float Skin = 1e-4f;

        private const float Gravity = -9.81f;

        private const float Friction = 0.4f;

        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear()
        {
            touching.Clear();
        }

        private static List<Collider2D> Colliders(int layerMask = -1)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Component c in Host.components)
            {
                if (c is Collider2D collider && collider.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    found.Add(collider);
                }
            }
            return found;
        }

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = Host.components.FindAll(c => c is Rigidbody2D && c.gameObject.activeInHierarchy).ConvertAll(c => (Rigidbody2D)c);
            foreach (Rigidbody2D body in bodies)
            {
                body.SyncFromTransform();
                body.grounded = false;
                if (!body.isKinematic)
                {
                    Vector2 v = body.velocity + new Vector2(0f, Gravity * body.gravityScale * dt) + body.force / body.mass * dt;
                    body.velocity = new Vector2(body.IsFrozen(0) ? 0f : v.x, body.IsFrozen(1) ? 0f : v.y);
                }
                Vector2 from = body.position;
                // A kinematic body stays put here unless MovePosition moves it; Unity moves a
                // kinematic Rigidbody2D by its velocity too.
                Vector2 to = body.moveTarget ?? (body.isKinematic ? from : from + body.velocity * dt);
                body.position = new Vector2(body.IsFrozen(0) ? from.x : to.x, body.IsFrozen(1) ? from.y : to.y);
                body.force = Vector2.zero;
                body.moveTarget = null;
            }

            List<Collider2D> solids = Colliders().FindAll(c => !c.isTrigger);
            List<Rigidbody2D> dynamicBodies = bodies.FindAll(b => !b.isKinematic);
            List<List<Collider2D>> ownColliders = dynamicBodies.ConvertAll(b => solids.FindAll(c => c.body == b));
            for (int pass = 0; pass < 4; pass++)
            {
                for (int i = 0; i < dynamicBodies.Count; i++)
                {
                    Rigidbody2D body = dynamicBodies[i];
                    foreach (Collider2D own in ownColliders[i])
                    {
                        foreach (Collider2D other in solids)
                        {
                            // A collider in the body's own hierarchy is either its own or carried.
                            if (!other.transform.IsChildOf(body.transform) && !body.transform.IsChildOf(other.transform))
                            {
                                PushOut(body, own, other);
                            }
                        }
                    }
                }
            }

            foreach (Rigidbody2D body in bodies)
            {
                if (body.grounded)
                {
                    float slowed = Math.Max(0f, Math.Abs(body.velocity.x) - Friction * -Gravity * body.gravityScale * dt);
                    body.velocity = new Vector2(Math.Sign(body.velocity.x) * slowed, body.velocity.y);
                }
            }

            // Only trigger messages are sent; solid contacts never raise OnCollisionEnter2D and
            // its kin as Unity does.
            SendTriggerMessages();
        }

        /// <summary>
        /// Moves the body's collider out of the other along the shallowest axis, sharing the push by
        /// mass with a dynamic body that is free on that axis, and removes the velocity into the
        /// contact.
        /// </summary>
        private static void PushOut(Rigidbody2D body, Collider2D own, Collider2D other)
        {
            Rect2 a = own.Bounds;
            Rect2 b = other.Bounds;
            if (!a.Overlaps(b)) return;
            int axis = a.Overlap(b, 0) < a.Overlap(b, 1) ? 0 : 1;
            float depth = a.Overlap(b, axis);
            float direction = (axis == 0 ? a.center.x - b.center.x : a.center.y - b.center.y) >= 0f ? 1f : -1f;
            Rigidbody2D otherBody = other.body;
            bool bodyMoves = !body.IsFrozen(axis);
            bool otherMoves = otherBody != null && otherBody.IsDynamic && !otherBody.IsFrozen(axis);
            if (!bodyMoves && !otherMoves) return;
            float bodyShare = !otherMoves ? 1f : !bodyMoves ? 0f : otherBody.mass / (body.mass + otherBody.mass);
            Shift(body, axis, direction * depth * bodyShare);
            if (otherMoves)
            {
                Shift(otherBody, axis, -direction * depth * (1f - bodyShare));
            }

            float bodySpeed = Component(body.velocity, axis) * direction;
            float otherSpeed = otherMoves ? Component(otherBody.velocity, axis) * direction : 0f;
            if (bodySpeed < otherSpeed)
            {
                float common = otherMoves && bodyMoves
                    ? (body.mass * bodySpeed + otherBody.mass * otherSpeed) / (body.mass + otherBody.mass)
                    : 0f;
                if (bodyMoves) body.velocity = WithComponent(body.velocity, axis, common * direction);
                if (otherMoves) otherBody.velocity = WithComponent(otherBody.velocity, axis, common * direction);
            }

            if (axis == 1)
            {
                Rigidbody2D top = direction > 0f ? body : otherBody;
                if (top != null) top.grounded = true;
            }
        }

        private static void Shift(Rigidbody2D body, int axis, float amount)
        {
            body.position += axis == 0 ? new Vector2(amount, 0f) : new Vector2(0f, amount);
        }

        private static float Component(Vector2 v, int axis) => axis == 0 ? v.x : v.y;

        private static Vector2 WithComponent(Vector2 v, int axis, float value) => axis == 0 ? new Vector2(value, v.y) : new Vector2(v.x, value);

        /// <summary>
        /// Enter on the first step two colliders overlap, Stay while they go on, Exit when they part
        /// or one is gone; at least one is a trigger and at least one has a body.
        /// </summary>
        private static void SendTriggerMessages()
        {
            List<Collider2D> all = Colliders();
            List<Rigidbody2D> owners = all.ConvertAll(c => c.body);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> ordered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i];
                    Collider2D b = all[j];
                    if ((a.isTrigger || b.isTrigger) && owners[i] != owners[j] && a.Bounds.Overlaps(b.Bounds))
                    {
                        now.Add((a, b));
                        ordered.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D, Collider2D) pair in new List<(Collider2D, Collider2D)>(touching))
            {
                if (!now.Contains(pair))
                {
                    Notify(pair, "OnTriggerExit2D");
                }
            }
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach ((Collider2D, Collider2D) pair in ordered)
            {
                Notify(pair, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        private static void Notify((Collider2D, Collider2D) pair, string message)
        {
            Tell(pair.Item1, pair.Item2, message);
            Tell(pair.Item2, pair.Item1, message);
        }

        private static void Tell(Collider2D receiver, Collider2D other, string message)
        {
            List<GameObject> targets = new List<GameObject> { receiver.gameObject };
            Rigidbody2D body = receiver.body;
            if (body != null && body.gameObject != receiver.gameObject) targets.Add(body.gameObject);
            foreach (GameObject target in targets)
            {
                if (!target.activeInHierarchy) continue;
                foreach (Component c in target.components.ToArray())
                {
                    if (c is MonoBehaviour behaviour) Host.Send(behaviour, message, other);
                }
            }
        }

        /// <summary>
        /// The default mask of -1 searches the Ignore Raycast layer too; Unity's default mask
        /// leaves that layer out.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            return BoxCast(origin, Vector2.zero, 0f, direction, distance, layerMask);
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask = -1)
        {
            RaycastHit2D[] hits = BoxCastAll(origin, size, angle, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>
        /// Sweeps the box along the direction; a collider is hit where the moving box first comes to
        /// overlap it, so a box that only touches a surface beside its path is not hit, and one that
        /// starts inside or against a collider it moves into hits it at distance 0. The angle is not
        /// used: boxes stay axis-aligned.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask = -1)
        {
            Vector2 d = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Colliders(layerMask))
            {
                Rect2 target = collider.Bounds;
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                bool missed = false;
                bool isRay = size.x == 0f && size.y == 0f;
                for (int axis = 0; axis < 2 && !missed; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y;
                    float half = (axis == 0 ? size.x : size.y) / 2f;
                    float low = target.Min(axis) - half - o;
                    float high = target.Max(axis) + half - o;
                    float step = axis == 0 ? d.x : d.y;
                    if (Math.Abs(step) < 1e-6f)
                    {
                        // Not moving on this axis: the shapes must already overlap on it.
                        missed = isRay ? !(low <= 0f && high >= 0f) : !(low < -Skin && high > Skin);
                    }
                    else
                    {
                        float t1 = low / step;
                        float t2 = high / step;
                        enter = Math.Max(enter, Math.Min(t1, t2));
                        exit = Math.Min(exit, Math.Max(t1, t2));
                    }
                }
                if (!missed && enter < exit && exit > 0f && enter <= distance)
                {
                    hits.Add(new RaycastHit2D { collider = collider, distance = Math.Max(0f, enter) });
                }
            }
            hits.Sort((p, q) => p.distance.CompareTo(q.distance));
            return hits.ToArray();
        }

        /// <summary>
        /// The angle is not used here, while Unity rotates the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = -1)
        {
            Rect2 box = new Rect2(point, size);
            return Colliders(layerMask).Find(c => c.Bounds.Overlaps(box));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            return Colliders(layerMask).Find(c =>
            {
                Rect2 box = c.Bounds;
                float dx = Math.Max(box.Min(0) - point.x, Math.Max(0f, point.x - box.Max(0)));
                float dy = Math.Max(box.Min(1) - point.y, Math.Max(0f, point.y - box.Max(1)));
                return dx * dx + dy * dy < radius * radius;
            });
        }
    }
}
