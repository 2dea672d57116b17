// Stand-in for the Unity engine's 2D physics (UnityEngine), which cannot run here: bodies that move by
// their velocity and gravity and bounce, circle against box, off colliders without a body, with
// Unity's collision and trigger messages, layer pairs kept apart, and ray and box queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1f;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        internal virtual Vector2 Extents => Vector2.zero;
        internal Vector2 Min => (Vector2)transform.position - Extents;
        internal Vector2 Max => (Vector2)transform.position + Extents;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Extents => size * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Extents => new Vector2(radius, radius);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        private const float Skin = 0.01f;
        private static readonly bool[,] ignored = new bool[32, 32];
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        /// <summary>Moves every body with a circle collider in small steps and resolves its contacts.</summary>
        internal static void Simulate(float dt)
        {
            // Contacts of objects that went out of play end without a message.
            contacts.RemoveWhere(c => !Alive(c.Item1) || !Alive(c.Item2));
            List<Collider2D> colliders = Engine.Active<Collider2D>().ToList();
            foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>().ToList())
            {
                CircleCollider2D circle = body.GetComponent<CircleCollider2D>();
                if (body.isKinematic || circle == null || !body.gameObject.activeInHierarchy) continue;
                body.velocity += gravity * body.gravityScale * dt;
                int steps = Math.Max(1, (int)MathF.Ceiling(body.velocity.magnitude * dt / 0.05f));
                for (int i = 0; i < steps && !body.isKinematic && body.gameObject.activeInHierarchy; i++)
                {
                    body.transform.position += (Vector3)(body.velocity * (dt / steps));
                    foreach (Collider2D other in colliders) Touch(body, circle, other);
                }
            }
        }

        private static bool Alive(Collider2D c) => c != null && c.gameObject.activeInHierarchy;

        private static void Touch(Rigidbody2D body, CircleCollider2D circle, Collider2D other)
        {
            if (other.gameObject == body.gameObject || ignored[body.gameObject.layer, other.gameObject.layer]) return;
            var pair = (circle, other);
            Vector2 centre = body.transform.position;
            Vector2 closest = new Vector2(Math.Clamp(centre.x, other.Min.x, other.Max.x), Math.Clamp(centre.y, other.Min.y, other.Max.y));
            Vector2 normal = centre - closest;
            float distance = normal.magnitude;
            float reach = circle.radius;
            bool inside = distance < 1e-6f;
            bool touching = inside || distance < reach;
            bool was = contacts.Contains(pair);
            if (!other.gameObject.activeInHierarchy || (!touching && (!was || distance >= reach + Skin)))
            {
                if (contacts.Remove(pair) && !other.isTrigger && !circle.isTrigger) Both(body, circle, other, "OnCollisionExit2D");
                return;
            }
            if (!touching) return;
            contacts.Add(pair);
            if (other.isTrigger || circle.isTrigger)
            {
                if (was) return;
                foreach (Component c in other.gameObject.components.ToList()) Messages.Send(c, "OnTriggerEnter2D", circle);
                foreach (Component c in circle.gameObject.components.ToList()) Messages.Send(c, "OnTriggerEnter2D", other);
                return;
            }
            if (inside)
            {
                // The centre is in the box: out through the nearest side.
                float left = centre.x - other.Min.x, right = other.Max.x - centre.x;
                float down = centre.y - other.Min.y, up = other.Max.y - centre.y;
                float least = Math.Min(Math.Min(left, right), Math.Min(down, up));
                normal = least == left ? new Vector2(-1, 0) : least == right ? new Vector2(1, 0) : least == down ? new Vector2(0, -1) : new Vector2(0, 1);
                body.transform.position += (Vector3)(normal * (least + circle.radius));
            }
            else
            {
                normal = normal / distance;
                body.transform.position += (Vector3)(normal * (reach - distance));
            }
            if (Vector2.Dot(body.velocity, normal) < 0f) body.velocity = Vector2.Reflect(body.velocity, normal);
            if (!was) Both(body, circle, other, "OnCollisionEnter2D");
        }

        private static void Both(Rigidbody2D body, CircleCollider2D circle, Collider2D other, string message)
        {
            foreach (Component c in body.gameObject.components.ToList()) Messages.Send(c, message, new Collision2D { collider = other });
            foreach (Component c in other.gameObject.components.ToList()) Messages.Send(c, message, new Collision2D { collider = circle });
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        /// <summary>Hits on the colliders' boxes in the mask, nearest first; one that holds the origin is hit at once.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Engine.Active<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                Vector2 normal = Vector2.zero;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y;
                    float lo = axis == 0 ? c.Min.x : c.Min.y, hi = axis == 0 ? c.Max.x : c.Max.y;
                    if (Math.Abs(v) < 1e-7f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near)
                    {
                        near = t1;
                        normal = axis == 0 ? new Vector2(-Math.Sign(v), 0) : new Vector2(0, -Math.Sign(v));
                    }
                    far = Math.Min(far, t2);
                }
                if (miss || far < Math.Max(near, 0f) || near > distance) continue;
                float t = Math.Max(near, 0f);
                hits.Add(new RaycastHit2D { point = origin + d * t, normal = near < 0f ? -d : normal, distance = t, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>The colliders in the mask whose boxes overlap the given box (angle 0 only).</summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            Vector2 min = point - size * 0.5f, max = point + size * 0.5f;
            return Engine.Active<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0
                && c.Min.x < max.x && c.Max.x > min.x && c.Min.y < max.y && c.Max.y > min.y).ToArray();
        }
    }
}
