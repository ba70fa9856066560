/*
 * Engine stand-in: 2D trigger physics. Each physics step moves the bodies that MovePosition was
 * called on, then, for every pair of overlapping enabled colliders of active objects where one
 * object has a Rigidbody2D, sends OnTriggerEnter2D when the overlap starts and OnTriggerExit2D
 * when it ends, to the scripts of both objects. Shapes are boxes (size and offset, scaled and
 * taken as the box around their rotated corners) and circles (radius and offset).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Rigidbody2D attachedRigidbody => gameObject.GetComponent<Rigidbody2D>();

        internal Vector2 Center => transform.TransformPoint(offset);

        internal virtual Vector2 HalfExtents => Vector2.zero;

        internal bool Live => !destroyed && isEnabled && owner.activeInHierarchy && Engine.InScene(owner);

        internal bool Holds(Vector2 point)
        {
            Vector2 c = Center, h = HalfExtents;
            if (this is CircleCollider2D circle)
            {
                return (point - c).magnitude <= circle.WorldRadius + 1e-4f;
            }
            return Math.Abs(point.x - c.x) <= h.x + 1e-4f && Math.Abs(point.y - c.y) <= h.y + 1e-4f;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 HalfExtents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float hx = Math.Abs(size.x * scale.x) / 2f, hy = Math.Abs(size.y * scale.y) / 2f;
                double angle = transform.eulerAngles.z * Math.PI / 180.0;
                float cos = (float)Math.Abs(Math.Cos(angle)), sin = (float)Math.Abs(Math.Sin(angle));
                return new Vector2(hx * cos + hy * sin, hx * sin + hy * cos);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);
    }

    public class Rigidbody2D : Component
    {
        internal Vector2? pendingPosition;

        public void MovePosition(Vector2 position)
        {
            pendingPosition = position;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Every enabled collider of an active object that holds the point.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            // The direction argument is ignored here, so only colliders covering the origin point
            // are returned, in collider-list order; the engine casts a ray from the origin along
            // the direction and returns the hits sorted by distance.
            return Engine.colliders.Where(c => c.Live && c.Holds(origin)).Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        internal static void Clear()
        {
            touching.Clear();
        }

        internal static void Step()
        {
            Collider2D[] live = Engine.colliders.Where(c => c.Live).ToArray();
            foreach (Rigidbody2D body in live.Select(c => c.attachedRigidbody).Where(b => b != null).Distinct())
            {
                if (body.pendingPosition.HasValue)
                {
                    Vector3 current = body.transform.position;
                    body.transform.position = new Vector3(body.pendingPosition.Value.x, body.pendingPosition.Value.y, current.z);
                    body.pendingPosition = null;
                }
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
            {
                if (live[i].attachedRigidbody == null)
                {
                    continue;
                }
                for (int j = 0; j < live.Length; j++)
                {
                    if (i == j || live[i].owner == live[j].owner || (live[j].attachedRigidbody != null && j < i))
                    {
                        continue;
                    }
                    // Every overlap counts as a trigger contact in this stub; the engine sends
                    // OnTriggerEnter2D and OnTriggerExit2D only when at least one collider of the
                    // pair is marked as a trigger.
                    if (Overlap(live[i], live[j]))
                    {
                        now.Add(Key(live[i], live[j]));
                    }
                }
            }

            foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)).ToArray())
            {
                Send(a, b, "OnTriggerEnter2D");
            }
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (a.Live && b.Live)
                {
                    Send(a, b, "OnTriggerExit2D");
                }
            }
            touching = now;
        }

        private static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b)
        {
            return a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
        }

        private static void Send(Collider2D a, Collider2D b, string message)
        {
            if (a.Live && b.Live)
            {
                a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            }
            if (a.Live && b.Live)
            {
                b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                return (a.Center - b.Center).magnitude < ca.WorldRadius + cb.WorldRadius;
            }
            if (a is CircleCollider2D || b is CircleCollider2D)
            {
                CircleCollider2D circle = (a as CircleCollider2D) ?? (CircleCollider2D)b;
                Collider2D box = circle == a ? b : a;
                Vector2 c = circle.Center, bc = box.Center, h = box.HalfExtents;
                Vector2 closest = new Vector2(Math.Clamp(c.x, bc.x - h.x, bc.x + h.x), Math.Clamp(c.y, bc.y - h.y, bc.y + h.y));
                return (c - closest).magnitude < circle.WorldRadius;
            }
            Vector2 d = a.Center - b.Center, ha = a.HalfExtents, hb = b.HalfExtents;
            return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y;
        }
    }
}
