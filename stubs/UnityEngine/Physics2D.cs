// Stands in for Unity's 2D physics (UnityEngine): axis-aligned boxes, no solver and no rotation.
// Bodies move to their MovePosition target unless a solid box would then overlap another one, and
// then by the x or y part of the move alone where that is free. A solid box that the body already overlaps
// blocks only a move that brings their centres closer, so overlapping bodies can part. Contacts and trigger
// overlaps raise OnCollisionEnter2D and OnTriggerEnter2D.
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
        FreezeRotation = 4,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        internal Vector2? target;

        /// <summary>Recorded; the physics step after FixedUpdate applies it.</summary>
        public void MovePosition(Vector2 position) => target = position;
    }

    /// <summary>Only for FMOD's AttachSourceToTransform signature.</summary>
    public class Rigidbody : Component
    {
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 Center => transform.position;
        internal virtual bool Overlaps(Collider2D other, Vector2 shift) => false;
        internal virtual bool Meets(Vector2 start, Vector2 end, out float along) { along = 0; return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override Vector2 Center => (Vector2)transform.position + offset;

        /// <summary>Strict: boxes whose edges only touch do not overlap.</summary>
        internal override bool Overlaps(Collider2D other, Vector2 shift)
        {
            if (!(other is BoxCollider2D box)) return false;
            var d = Center + shift - box.Center;
            return Math.Abs(d.x) < (size.x + box.size.x) / 2 && Math.Abs(d.y) < (size.y + box.size.y) / 2;
        }

        /// <summary>Where the segment first meets the box, as a fraction of its length (slab test).</summary>
        internal override bool Meets(Vector2 start, Vector2 end, out float along)
        {
            var min = Center - size * 0.5f;
            var max = Center + size * 0.5f;
            float enter = 0f, exit = 1f;
            along = 0f;
            float[] s = { start.x, start.y }, e = { end.x - start.x, end.y - start.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(e[i]) < 1e-7f)
                {
                    if (s[i] < lo[i] || s[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - s[i]) / e[i], t2 = (hi[i] - s[i]) / e[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            along = enter;
            return enter <= exit;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider is null ? null : collider.transform;
    }

    public static class Physics2D
    {
        // Who blocked whom, and which pairs overlapped, in the step before.
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Live() => new List<Collider2D>(Object.FindObjectsOfType<Collider2D>()).FindAll(c => c.enabled);

        /// <summary>The first collider whose layer is in the mask that the segment meets, nearest to start; triggers count.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Collider2D best = null;
            float bestAlong = float.MaxValue;
            foreach (var col in Live())
            {
                if ((layerMask & (1 << col.gameObject.layer)) != 0 && col.Meets(start, end, out float along) && along < bestAlong)
                {
                    best = col;
                    bestAlong = along;
                }
            }
            return new RaycastHit2D { collider = best };
        }

        static bool InHierarchyOf(Collider2D col, GameObject root)
        {
            for (var t = col.transform; t is not null; t = t.parent)
            {
                if (t.gameObject == root) return true;
            }
            return false;
        }

        /// <summary>The first solid box that one of the body's own would overlap, moved by shift; one that it already
        /// overlaps only when the shift brings their centres closer.</summary>
        static Collider2D Blocker(GameObject go, Vector2 shift, List<Collider2D> solids, out Collider2D own)
        {
            foreach (var mine in go.GetComponentsInChildren<Collider2D>())
            {
                if (!mine.enabled || mine.isTrigger) continue;
                own = mine;
                var other = solids.Find(o => !InHierarchyOf(o, go) && mine.Overlaps(o, shift) && !(mine.Overlaps(o, new Vector2(0, 0))
                    && shift.x * (mine.Center.x - o.Center.x) + shift.y * (mine.Center.y - o.Center.y) >= 0));
                if (other != null) return other;
            }
            own = null;
            return null;
        }

        internal static void Step()
        {
            var newContacts = new HashSet<(Collider2D, Collider2D)>();
            var solids = Live().FindAll(c => !c.isTrigger);
            foreach (var go in Engine.objects.ToArray())
            {
                var body = go.GetComponent<Rigidbody2D>();
                if (body == null || body.target == null || go.destroyed || !go.activeInHierarchy) continue;
                var target = body.target.Value;
                body.target = null;
                var shift = target - (Vector2)go.transform.position;
                var blocker = Blocker(go, shift, solids, out var own);
                if (blocker == null)
                {
                    go.transform.position = new Vector3(target.x, target.y, go.transform.position.z);
                    continue;
                }
                // As the solver lets it, the body slides along what blocks it: its x part or its y
                // part alone, whichever is free.
                foreach (var part in new[] { new Vector2(shift.x, 0), new Vector2(0, shift.y) })
                {
                    if ((part.x == 0 && part.y == 0) || Blocker(go, part, solids, out _) != null) continue;
                    go.transform.position += (Vector3)part;
                    break;
                }
                newContacts.Add((own, blocker));
                if (contacts.Contains((own, blocker))) continue;
                Notify(go, "OnCollisionEnter2D", new Collision2D { collider = blocker });
                Notify(blocker.gameObject, "OnCollisionEnter2D", new Collision2D { collider = own });
            }
            contacts.Clear();
            contacts.UnionWith(newContacts);

            var live = Live();
            var newOverlaps = new HashSet<(Collider2D, Collider2D)>();
            var hasBody = live.ConvertAll(c => c.GetComponentInParent<Rigidbody2D>() != null);
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || !(hasBody[i] || hasBody[j])) continue;
                    if (!a.Overlaps(b, new Vector2(0, 0))) continue;
                    newOverlaps.Add((a, b));
                    if (overlaps.Contains((a, b))) continue;
                    Notify(a.gameObject, "OnTriggerEnter2D", b);
                    Notify(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(newOverlaps);
        }

        static void Notify(GameObject go, string message, object argument)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Engine.Send(mb, message, argument, true);
            }
        }
    }
}
