// Stand-in for Unity: 2D rigidbodies that move by velocity and stop at solid boxes, box colliders, trigger messages and point queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual void GetBox(out Vector2 min, out Vector2 max) { min = max = transform.position; }

        internal bool Contains(Vector2 p)
        {
            GetBox(out Vector2 min, out Vector2 max);
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }

        internal bool Overlaps(Collider2D other)
        {
            GetBox(out Vector2 aMin, out Vector2 aMax);
            other.GetBox(out Vector2 bMin, out Vector2 bMax);
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y;
        }

        internal bool InScene => !IsDestroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        // World box: position + offset * lossyScale, size * |lossyScale|.
        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hw = System.Math.Abs(size.x * s.x) / 2f, hh = System.Math.Abs(size.y * s.y) / 2f;
            min = new Vector2(cx - hw, cy - hh);
            max = new Vector2(cx + hw, cy + hh);
        }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; }
    }

    public static class Physics2D
    {
        // Overlapping pairs found in the last step; the first of each pair is on a rigidbody object.
        private static List<(Collider2D a, Collider2D b)> contacts = new List<(Collider2D, Collider2D)>();

        internal static void Reset() => contacts.Clear();

        private static List<Collider2D> SceneColliders()
        {
            var list = new List<Collider2D>();
            // Only BoxCollider2D is gathered, so other Collider2D shapes, which Unity also queries
            // and sends trigger messages for, are never found here.
            foreach (Component c in PlayerLoop.components)
                if (c is BoxCollider2D box && box.InScene) list.Add(box);
            return list;
        }

        private static bool Has(List<(Collider2D a, Collider2D b)> pairs, Collider2D a, Collider2D b)
        {
            foreach (var p in pairs)
                if ((ReferenceEquals(p.a, a) && ReferenceEquals(p.b, b)) || (ReferenceEquals(p.a, b) && ReferenceEquals(p.b, a)))
                    return true;
            return false;
        }

        /// <summary>
        /// Bodies move by velocity alone with no gravity, unlike a dynamic Rigidbody2D in Unity,
        /// which gravityScale 1 pulls down by default; contacts only undo x moves, and solid pairs
        /// never get the OnCollisionEnter2D that Unity sends.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> colliders = SceneColliders();
            foreach (Component c in new List<Component>(PlayerLoop.components))
            {
                if (!(c is Rigidbody2D rb) || rb.IsDestroyed || !rb.gameObject.activeInHierarchy) continue;
                Vector3 step = rb.velocity * Time.fixedDeltaTime;
                rb.transform.position += step;
                // A move along x that would push a solid box into another solid box is not made.
                if (step.x != 0f && Blocked(rb.gameObject, colliders))
                {
                    rb.transform.position -= new Vector3(step.x, 0f, 0f);
                    rb.velocity = new Vector2(0f, rb.velocity.y);
                }
            }

            var now = new List<(Collider2D a, Collider2D b)>();
            foreach (Collider2D a in colliders)
            {
                if (a.GetComponent<Rigidbody2D>() == null) continue;
                foreach (Collider2D b in colliders)
                    if (!ReferenceEquals(a.gameObject, b.gameObject) && (a.isTrigger || b.isTrigger) && a.Overlaps(b) && !Has(now, a, b))
                        now.Add((a, b));
            }
            var ended = new List<(Collider2D a, Collider2D b)>();
            foreach (var p in contacts)
                if (!Has(now, p.a, p.b)) ended.Add(p);
            var begun = new List<(Collider2D a, Collider2D b)>();
            foreach (var p in now)
                if (!Has(contacts, p.a, p.b)) begun.Add(p);
            contacts = now;

            // Exits are sent before enters, so moving straight from one trigger into the next reads well.
            foreach (var p in ended) Notify("OnTriggerExit2D", p.a, p.b);
            foreach (var p in begun) Notify("OnTriggerEnter2D", p.a, p.b);
        }

        private static bool Blocked(GameObject go, List<Collider2D> colliders)
        {
            foreach (Collider2D a in colliders)
            {
                if (a.isTrigger || !ReferenceEquals(a.gameObject, go)) continue;
                foreach (Collider2D b in colliders)
                    if (!b.isTrigger && !ReferenceEquals(b.gameObject, go) && a.Overlaps(b)) return true;
            }
            return false;
        }

        private static void Notify(string message, Collider2D a, Collider2D b)
        {
            Messages.Send(a.gameObject, message, t => b, false);
            Messages.Send(b.gameObject, message, t => a, false);
        }

        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            var hits = new List<Collider2D>();
            foreach (Collider2D c in SceneColliders())
                if (c.Contains(point)) hits.Add(c);
            return hits.ToArray();
        }

        // Only the zero-direction point test is needed: the first-created collider under the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // direction is ignored here; Unity casts along it with no distance limit, so colliders
            // further along the ray are found there but never here.
            Collider2D[] hits = OverlapPointAll(origin);
            return new RaycastHit2D(hits.Length > 0 ? hits[0] : null);
        }
    }
}
