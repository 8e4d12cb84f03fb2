// Stand-in for the Unity engine's physics, plain: colliders that overlap are told so once per fixed
// step (OnTriggerEnter, OnTriggerStay, OnTriggerExit, OnCollisionEnter). No rigid bodies, no
// forces; Raycast hits nothing.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        internal abstract Vector3 WorldCenter { get; }
        internal abstract Bounds WorldBounds { get; }

        internal struct Bounds { public Vector3 min, max; }

        protected float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal float WorldRadius { get { return m_Radius * MaxScale; } }
        internal override Vector3 WorldCenter { get { return transform.TransformPoint(m_Center); } }
        internal override Bounds WorldBounds { get { Vector3 r = Vector3.one * WorldRadius; return new Bounds { min = WorldCenter - r, max = WorldCenter + r }; } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal Vector3 HalfExtents { get { return Vector3.Scale(m_Size, transform.lossyScale) * 0.5f; } }
        internal override Vector3 WorldCenter { get { return transform.TransformPoint(m_Center); } }

        internal override Bounds WorldBounds
        {
            get
            {
                Vector3 h = HalfExtents, c = WorldCenter;
                Quaternion r = transform.rotation;
                Vector3 e = Abs(r * new Vector3(h.x, 0, 0)) + Abs(r * new Vector3(0, h.y, 0)) + Abs(r * new Vector3(0, 0, h.z));
                return new Bounds { min = c - e, max = c + e };
            }
        }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Transform transform { get { return null; } }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName)) names.Add(layerName);
            // An unknown name is added and gets the next index here, unlike Unity, which returns
            // -1 for a layer name not set in its settings and keeps built-in layers such as Water
            // and UI at fixed indices.
            return names.IndexOf(layerName);
        }
    }

    public static class Physics
    {
        static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        internal static void Clear() { touching = new List<(Collider, Collider)>(); }

        internal static void Simulate()
        {
            List<Collider> live = new List<Collider>();
            foreach (GameObject go in World.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled) live.Add(c);

            // Pairs are kept in a list, so that the messages go out in the same order on every run.
            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Any two overlapping colliders form a pair here, unlike Unity, which sends
                    // trigger and collision messages only when at least one of the two has a
                    // Rigidbody attached.
                    if (Related(a.transform, b.transform) || Related(b.transform, a.transform) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                }

            HashSet<(Collider, Collider)> before = new HashSet<(Collider, Collider)>(touching), current = new HashSet<(Collider, Collider)>(now);
            List<(Collider, Collider)> previous = touching;
            touching = now;
            foreach ((Collider a, Collider b) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                if (!before.Contains((a, b)))
                {
                    if (trigger) Tell(a, b, "OnTriggerEnter");
                    else
                    {
                        // Only the first step of a touch is reported for solid colliders; Unity
                        // also sends OnCollisionStay while they touch and OnCollisionExit when
                        // they part.
                        World.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                        World.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
                else if (trigger) Tell(a, b, "OnTriggerStay");
            }
            foreach ((Collider a, Collider b) in previous)
            {
                if (current.Contains((a, b)) || !(a.isTrigger || b.isTrigger) || !Eligible(a) || !Eligible(b)) continue;
                Tell(a, b, "OnTriggerExit");
            }
        }

        static bool Eligible(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

        static void Tell(Collider a, Collider b, string message)
        {
            if (Eligible(a) && Eligible(b)) World.SendToObject(a.gameObject, message, b);
            if (Eligible(a) && Eligible(b)) World.SendToObject(b.gameObject, message, a);
        }

        static bool Related(Transform ancestor, Transform t)
        {
            for (; t != null; t = t.parent) if (t == ancestor) return true;
            return false;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
                return Vector3.Distance(sa.WorldCenter, sb.WorldCenter) <= sa.WorldRadius + sb.WorldRadius;
            if (a is SphereCollider s1 && b is BoxCollider b1) return SphereBox(s1, b1);
            if (a is BoxCollider b2 && b is SphereCollider s2) return SphereBox(s2, b2);
            // Two boxes are tested by their world axis-aligned bounds, so rotated boxes can be
            // reported touching where Unity, which tests their true shapes, reports none.
            Collider.Bounds x = a.WorldBounds, y = b.WorldBounds;
            return x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y && x.min.z <= y.max.z && x.max.z >= y.min.z;
        }

        static bool SphereBox(SphereCollider s, BoxCollider b)
        {
            Vector3 local = Quaternion.Inverse(b.transform.rotation) * (s.WorldCenter - b.WorldCenter);
            Vector3 h = b.HalfExtents;
            Vector3 closest = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return (local - closest).magnitude <= s.WorldRadius;
        }
    }
}
