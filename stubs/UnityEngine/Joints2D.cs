// Stand-in for UnityEngine's Joint2D, AnchoredJoint2D, HingeJoint2D, DistanceJoint2D and JointAngleLimits2D
// (Unity engine, not rebuilt). Each becomes an Aether.Physics2D joint at the first physics step after it is set up
// (PhysicsWorld); Aether's body A is the connected body (or the fixed world), body B the joint's own Rigidbody2D.
using System;
using nkast.Aether.Physics2D.Dynamics;
using AJoint = nkast.Aether.Physics2D.Dynamics.Joints.Joint;
using ARevolute = nkast.Aether.Physics2D.Dynamics.Joints.RevoluteJoint;
using ADistance = nkast.Aether.Physics2D.Dynamics.Joints.DistanceJoint;
using AVec = nkast.Aether.Physics2D.Common.Vector2;

namespace UnityEngine
{
    public struct JointAngleLimits2D
    {
        public float min;
        public float max;
    }

    public abstract class Joint2D : Behaviour
    {
        [SerializeField] Rigidbody2D m_ConnectedRigidBody;

        [NonSerialized] internal AJoint joint;

        public Rigidbody2D connectedBody { get { return m_ConnectedRigidBody; } set { m_ConnectedRigidBody = value; } }

        internal abstract AJoint Create(Body a, Body b);
        internal virtual void Refresh() { }

        internal override void OnComponentAdded() { PhysicsWorld.Track(this); }
        internal override void OnComponentDestroyed() { PhysicsWorld.Untrack(this); }
    }

    public abstract class AnchoredJoint2D : Joint2D
    {
        [SerializeField] Vector2 m_Anchor;
        [SerializeField] Vector2 m_ConnectedAnchor;
        [SerializeField] bool m_AutoConfigureConnectedAnchor = true;

        public Vector2 anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public Vector2 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
        public bool autoConfigureConnectedAnchor { get { return m_AutoConfigureConnectedAnchor; } set { m_AutoConfigureConnectedAnchor = value; } }

        // Anchor points in each body's frame (scaled as the transforms are); the connected one is worked out from
        // the own anchor when auto-configured, and in world space when there is no connected body.
        internal void Anchors(Body a, Body b, out AVec localA, out AVec localB)
        {
            Vector2 s = transform.LossyScale;
            localB = new AVec(m_Anchor.x * s.x, m_Anchor.y * s.y);
            if (m_AutoConfigureConnectedAnchor)
            {
                localA = a.GetLocalPoint(b.GetWorldPoint(localB));
                Vector2 cs = connectedBody != null ? connectedBody.transform.LossyScale : Vector2.one;
                m_ConnectedAnchor = new Vector2(localA.X / cs.x, localA.Y / cs.y);
            }
            else if (connectedBody != null)
            {
                Vector2 cs = connectedBody.transform.LossyScale;
                localA = new AVec(m_ConnectedAnchor.x * cs.x, m_ConnectedAnchor.y * cs.y);
            }
            else
            {
                localA = a.GetLocalPoint(new AVec(m_ConnectedAnchor.x, m_ConnectedAnchor.y));
            }
        }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        [SerializeField] bool m_UseLimits;
        [SerializeField] JointAngleLimits2D m_AngleLimits;

        public bool useLimits { get { return m_UseLimits; } set { m_UseLimits = value; } }
        public JointAngleLimits2D limits { get { return m_AngleLimits; } set { m_AngleLimits = value; } }

        internal override AJoint Create(Body a, Body b)
        {
            Anchors(a, b, out AVec la, out AVec lb);
            return new ARevolute(a, b, la, lb, false);
        }

        internal override void Refresh()
        {
            ARevolute r = (ARevolute)joint;
            r.LimitEnabled = m_UseLimits;
            r.SetLimits(m_AngleLimits.min * Mathf.Deg2Rad, m_AngleLimits.max * Mathf.Deg2Rad);
        }
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        [SerializeField] bool m_AutoConfigureDistance = true;
        [SerializeField] float m_Distance = 1;

        public bool autoConfigureDistance { get { return m_AutoConfigureDistance; } set { m_AutoConfigureDistance = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        // Aether's distance joint gives NaN when its anchors meet (as at length 0): a distance of 0 holds the two
        // anchors together, which is what a revolute joint does; longer ones are at least its linear slop.
        internal override AJoint Create(Body a, Body b)
        {
            Anchors(a, b, out AVec la, out AVec lb);
            ADistance d = new ADistance(a, b, la, lb, false);
            if (m_AutoConfigureDistance) m_Distance = d.Length;
            return m_Distance <= nkast.Aether.Physics2D.Settings.LinearSlop ? new ARevolute(a, b, la, lb, false) : d;
        }

        internal override void Refresh()
        {
            if (joint is ADistance d) d.Length = Math.Max(m_Distance, nkast.Aether.Physics2D.Settings.LinearSlop);
        }
    }
}
