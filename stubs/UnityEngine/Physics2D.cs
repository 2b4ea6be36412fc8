// Stand-in for the Unity engine (written for this project): 2D bodies, colliders and trigger messages.
// There is no solid collision response: only overlaps and trigger enter/exit messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2? target;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>The body moves there in the next physics step.</summary>
        public void MovePosition(Vector2 position) => target = position;
        internal void ApplyMove()
        {
            if (target.HasValue) position = target.Value;
            target = null;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        /// <summary>
        /// The offset is scaled but not rotated with the transform, unlike in Unity.
        /// </summary>
        internal Vector2 Center => (Vector2)transform.position + new Vector2(offset.x * transform.lossyScale.x, offset.y * transform.lossyScale.y);
        internal virtual Vector2 HalfSize => Vector2.zero;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 HalfSize => new Vector2(size.x * Mathf.Abs(transform.lossyScale.x), size.y * Mathf.Abs(transform.lossyScale.y)) * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));
        internal override Vector2 HalfSize => new Vector2(WorldRadius, WorldRadius);
    }

    public class AreaEffector2D : Behaviour
    {
        public float forceMagnitude { get; set; }
        public float forceAngle { get; set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>One physics step: bodies move, then overlapping trigger pairs get enter and parted pairs exit.</summary>
        internal static void Step()
        {
            var live = EngineHost.LiveObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (var body in live.SelectMany(g => g.GetComponents<Rigidbody2D>())) body.ApplyMove();
            var colliders = live.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i]; var b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger)) continue;
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) { touching.Remove(pair); Tell(pair, "OnTriggerExit2D"); }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) { touching.Add(pair); Tell(pair, "OnTriggerEnter2D"); }
        }

        static void Tell((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a) foreach (var c in pair.a.GetComponents<MonoBehaviour>()) EngineHost.Send(c, message, pair.b);
            if (pair.b) foreach (var c in pair.b.GetComponents<MonoBehaviour>()) EngineHost.Send(c, message, pair.a);
        }

        /// <summary>A destroyed collider parts from its partners at once.</summary>
        internal static void Forget(Component c)
        {
            foreach (var pair in touching.Where(p => p.Item1 == (object)c || p.Item2 == (object)c).ToList())
            {
                touching.Remove(pair);
                Tell(pair, "OnTriggerExit2D");
            }
        }

        internal static void ResetAll() => touching.Clear();

        /// <summary>
        /// Boxes are treated as axis-aligned and their rotation is ignored, unlike Unity, which
        /// tests rotated shapes; edges that only touch do not count as an overlap.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (ca.Center - cb.Center).magnitude < ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D c1) return CircleBox(c1, b);
            if (b is CircleCollider2D c2) return CircleBox(c2, a);
            var d = a.Center - b.Center; var s = a.HalfSize + b.HalfSize;
            return Mathf.Abs(d.x) < s.x && Mathf.Abs(d.y) < s.y;
        }

        static bool CircleBox(CircleCollider2D circle, Collider2D box)
        {
            var c = circle.Center; var min = box.Center - box.HalfSize; var max = box.Center + box.HalfSize;
            var closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            return (closest - c).magnitude < circle.WorldRadius;
        }
    }
}
