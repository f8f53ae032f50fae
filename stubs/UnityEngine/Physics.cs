// Stands in for the Unity engine: colliders, rigidbodies and trigger events (no physics is
// simulated; overlapping box/sphere bounds, one of them a trigger, give OnTriggerEnter/Exit).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        // World bounds: an axis-aligned box (sphere == false) or a sphere (centre, radius in extents.x).
        internal abstract void Shape(out Vector3 centre, out Vector3 extents, out bool sphere);
    }

    /// <summary>Bounds: transform.position + center, size * transform.localScale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Shape(out Vector3 centre, out Vector3 extents, out bool sphere)
        {
            centre = transform.position + center;
            // Unlike Unity, which rotates the box with the transform and scales it by the world
            // (lossy) scale, this stub keeps the box axis-aligned and scales it only by the
            // object's own localScale. The center offset is also added in world units, not
            // transformed from local space.
            Vector3 s = Vector3.Scale(size, transform.localScale) * 0.5f;
            extents = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            sphere = false;
        }
    }

    /// <summary>Bounds: transform.position + center, radius.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Shape(out Vector3 centre, out Vector3 extents, out bool sphere)
        {
            // Unlike Unity, which scales the radius by the largest absolute component of the world
            // scale and rotates and scales center with the transform, this stub adds center as a
            // world offset and leaves radius unscaled.
            centre = transform.position + center;
            extents = new Vector3(radius, radius, radius);
            sphere = true;
        }
    }

    /// <summary>Plain data; nothing is simulated.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    /// <summary>The trigger pairs of the loaded scenes, checked once a frame.</summary>
    internal static class TriggerWorld
    {
        private struct Body
        {
            public Collider collider;
            public Vector3 centre;
            public Vector3 extents;
            public bool sphere;
        }

        private static readonly Dictionary<long, KeyValuePair<Collider, Collider>> contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        private static readonly List<Body> bodies = new List<Body>();
        private static readonly HashSet<long> seen = new HashSet<long>();
        private static readonly List<KeyValuePair<Collider, Collider>> enters = new List<KeyValuePair<Collider, Collider>>();
        private static readonly List<long> gone = new List<long>();

        internal static void Step()
        {
            bodies.Clear();
            foreach (SceneManagement.SceneData s in SceneManagement.SceneManager.loadedScenes)
                foreach (GameObject root in s.roots) Collect(root);

            seen.Clear();
            enters.Clear();
            for (int i = 0; i < bodies.Count; i++)
            {
                Body a = bodies[i];
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    Body b = bodies[j];
                    // Only isTrigger is checked here. In Unity a trigger pair also needs a
                    // Rigidbody on at least one of the two objects before OnTriggerEnter or
                    // OnTriggerExit is sent. This stub sends them with or without one.
                    if (!a.collider.isTrigger && !b.collider.isTrigger) continue;
                    if (ReferenceEquals(a.collider.owner, b.collider.owner)) continue;
                    if (!Overlap(a, b)) continue;
                    long key = Key(a.collider, b.collider);
                    seen.Add(key);
                    if (!contacts.ContainsKey(key))
                    {
                        var pair = new KeyValuePair<Collider, Collider>(a.collider, b.collider);
                        contacts[key] = pair;
                        enters.Add(pair);
                    }
                }
            }

            gone.Clear();
            foreach (var kv in contacts)
                if (!seen.Contains(kv.Key)) gone.Add(kv.Key);
            if (gone.Count > 0)
            {
                var exits = new List<KeyValuePair<Collider, Collider>>();
                foreach (long key in gone)
                {
                    exits.Add(contacts[key]);
                    contacts.Remove(key);
                }
                foreach (var pair in exits) Dispatch(pair, false);
            }
            if (enters.Count > 0)
                foreach (var pair in enters.ToArray()) Dispatch(pair, true);
        }

        /// <summary>Ends the contacts of the matching colliders, with OnTriggerExit.</summary>
        internal static void RemoveContacts(Predicate<Collider> match)
        {
            if (contacts.Count == 0) return;
            var ended = new List<long>();
            foreach (var kv in contacts)
                if (match(kv.Value.Key) || match(kv.Value.Value)) ended.Add(kv.Key);
            foreach (long key in ended)
            {
                var pair = contacts[key];
                contacts.Remove(key);
                Dispatch(pair, false);
            }
        }

        internal static void Clear()
        {
            contacts.Clear();
            bodies.Clear();
        }

        private static void Collect(GameObject go)
        {
            if (!go.activeSelfField || go.destroyed) return;
            foreach (Component c in go.components)
            {
                if (c is Collider col && col.enabledValue)
                {
                    var body = new Body { collider = col };
                    col.Shape(out body.centre, out body.extents, out body.sphere);
                    bodies.Add(body);
                }
            }
            foreach (Transform child in go.tr.children) Collect(child.owner);
        }

        private static long Key(Collider a, Collider b)
        {
            int x = a.instanceId, y = b.instanceId;
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        private static bool Overlap(Body a, Body b)
        {
            if (a.sphere && b.sphere)
            {
                float r = a.extents.x + b.extents.x;
                return (a.centre - b.centre).sqrMagnitude <= r * r;
            }
            if (!a.sphere && !b.sphere)
            {
                return Math.Abs(a.centre.x - b.centre.x) <= a.extents.x + b.extents.x
                    && Math.Abs(a.centre.y - b.centre.y) <= a.extents.y + b.extents.y
                    && Math.Abs(a.centre.z - b.centre.z) <= a.extents.z + b.extents.z;
            }
            Body box = a.sphere ? b : a, ball = a.sphere ? a : b;
            Vector3 min = box.centre - box.extents, max = box.centre + box.extents, p = ball.centre;
            var closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (closest - p).sqrMagnitude <= ball.extents.x * ball.extents.x;
        }

        private static void Dispatch(KeyValuePair<Collider, Collider> pair, bool enter)
        {
            Send(pair.Key.owner, pair.Value, enter);
            Send(pair.Value.owner, pair.Key, enter);
        }

        // On all the awoken behaviours of an object that is alive and active.
        private static void Send(GameObject go, Collider other, bool enter)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.awoken || mb.destroyed) continue;
                Messages m = Messages.For(mb);
                Messages.Send(mb, enter ? m.OnTriggerEnter : m.OnTriggerExit, new object[] { other });
            }
        }
    }
}
