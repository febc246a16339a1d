// Stand-in for UnityEngine's Rigidbody2D and RigidbodyType2D (Unity engine, not rebuilt). The body lives in
// PhysicsWorld (Aether.Physics2D). Prefabs may set the properties (bodyType, mass, drag, angularDrag, gravityScale,
// sharedMaterial). Angular velocity is in degrees/s as in Unity (Aether works in radians).
using System;
using nkast.Aether.Physics2D.Dynamics;
using AVec = nkast.Aether.Physics2D.Common.Vector2;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] float m_Mass = 1;
        [SerializeField] float m_LinearDrag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] float m_GravityScale = 1;
        [SerializeField] PhysicsMaterial2D m_Material;
        [NonSerialized] Vector2 m_Velocity;                // kept while there is no body (a copy starts at rest)
        [NonSerialized] float m_AngularVelocity;

        [NonSerialized] internal Body body;                 // created by PhysicsWorld while the object is active
        [NonSerialized] internal bool massDirty = true;
        [NonSerialized] internal Vector2 lastPos;           // pose physics last wrote to the transform
        [NonSerialized] internal float lastAngle;
        [NonSerialized] internal Vector2 preStepVelocity;

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (body == null) return;
                body.BodyType = PhysicsWorld.ToAether(value);
                massDirty = true;
                if (value == RigidbodyType2D.Static) { m_Velocity = Vector2.zero; m_AngularVelocity = 0; }
            }
        }

        public Vector2 velocity
        {
            get { return body == null ? m_Velocity : new Vector2(body.LinearVelocity.X, body.LinearVelocity.Y); }
            set { m_Velocity = value; if (body != null) body.LinearVelocity = new AVec(value.x, value.y); }
        }

        public float angularVelocity
        {
            get { return body == null ? m_AngularVelocity : body.AngularVelocity * Mathf.Rad2Deg; }
            set { m_AngularVelocity = value; if (body != null) body.AngularVelocity = value * Mathf.Deg2Rad; }
        }

        public float mass { get { return m_Mass; } set { m_Mass = value; massDirty = true; } }
        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = value; if (body != null) body.LinearDamping = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; if (body != null) body.AngularDamping = value; } }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        public void AddForce(Vector2 force)
        {
            PhysicsWorld.Ensure(this);
            if (body != null) body.ApplyForce(new AVec(force.x, force.y));
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            PhysicsWorld.Ensure(this);
            if (body != null) body.ApplyForce(new AVec(force.x, force.y), new AVec(position.x, position.y));
        }

        internal override void OnComponentAdded() { PhysicsWorld.Track(this); }
        internal override void OnComponentDestroyed() { PhysicsWorld.Untrack(this); }
    }
}
