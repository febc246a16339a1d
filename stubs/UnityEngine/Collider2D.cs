// Stand-in for UnityEngine's Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D and the 3D Collider
// (Unity engine, not rebuilt). Fixtures live in PhysicsWorld (Aether.Physics2D). Prefab fields: isTrigger, m_Offset,
// BoxCollider2D size, CircleCollider2D m_Radius, PolygonCollider2D m_Paths (an array of point arrays).
using System;
using System.Collections.Generic;
using nkast.Aether.Physics2D.Dynamics;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] internal Vector2 m_Offset;

        [NonSerialized] internal List<Fixture> fixtures = new List<Fixture>();
        [NonSerialized] internal Body builtOn;      // the body the fixtures are on
        [NonSerialized] internal Body ownBody;      // a static body of its own when no Rigidbody2D carries it
        [NonSerialized] internal Rigidbody2D carrier;  // the Rigidbody2D on its object or a parent
        [NonSerialized] internal (int, float, float, float, float, float, float) shapeKey;
        [NonSerialized] internal int version;   // bumped when the outline changes
        [NonSerialized] internal int id;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; foreach (Fixture f in fixtures) f.IsSensor = value; }
        }

        // World-space box around the shape (as the transform places it now).
        public Bounds bounds
        {
            get
            {
                List<Vector2> pts = PhysicsWorld.WorldPoints(this);
                if (pts.Count == 0) return new Bounds(transform.position, Vector3.zero);
                Vector2 min = pts[0], max = pts[0];
                foreach (Vector2 p in pts)
                {
                    min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                    max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // Outlines in the collider's local space (offset included, before scale); a circle gives none.
        internal abstract List<Vector2[]> LocalPaths();

        internal override void OnComponentAdded() { PhysicsWorld.Track(this); }
        internal override void OnComponentDestroyed() { PhysicsWorld.Untrack(this); }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; version++; } }

        internal override List<Vector2[]> LocalPaths()
        {
            Vector2 h = m_Size * 0.5f, o = m_Offset;
            return new List<Vector2[]> { new[] { o + new Vector2(-h.x, -h.y), o + new Vector2(h.x, -h.y), o + new Vector2(h.x, h.y), o + new Vector2(-h.x, h.y) } };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] internal float m_Radius = 0.5f;

        internal override List<Vector2[]> LocalPaths() { return new List<Vector2[]>(); }
    }

    public class PolygonCollider2D : Collider2D
    {
        // Unity's default outline when no sprite gives one: a small pentagon.
        [SerializeField] Vector2[][] m_Paths = { new[] { new Vector2(0, 0.5f), new Vector2(-0.48f, 0.15f), new Vector2(-0.29f, -0.4f), new Vector2(0.29f, -0.4f), new Vector2(0.48f, 0.15f) } };

        public int pathCount
        {
            get { return m_Paths.Length; }
            set
            {
                Vector2[][] paths = new Vector2[value][];
                for (int i = 0; i < value; i++) paths[i] = i < m_Paths.Length ? m_Paths[i] : new Vector2[0];
                m_Paths = paths;
                version++;
            }
        }

        public void SetPath(int index, Vector2[] points)
        {
            m_Paths[index] = (Vector2[])points.Clone();
            version++;
        }

        internal override List<Vector2[]> LocalPaths()
        {
            List<Vector2[]> list = new List<Vector2[]>();
            foreach (Vector2[] path in m_Paths)
            {
                Vector2[] p = new Vector2[path.Length];
                for (int i = 0; i < p.Length; i++) p[i] = path[i] + m_Offset;
                list.Add(p);
            }
            return list;
        }
    }

    // The 3D collider: only its trigger flag is used; nothing simulates 3D physics here.
    public class Collider : Component
    {
        public bool isTrigger;
    }
}
