// Stand-in for UnityEngine's Physics2D settings, Collision2D and PhysicsMaterial2D (Unity engine, not rebuilt).
// The simulation itself is PhysicsWorld, handing on to Aether.Physics2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        // The game's own project value: GrabberGame.CloseGrabber puts gravity back to (0, -20), iterations to 8/3.
        public static Vector2 gravity = new Vector2(0, -20);
        public static int velocityIterations = 8;
        public static int positionIterations = 3;

        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        // Host.Reset: back to the project settings, world emptied.
        internal static void Reset()
        {
            gravity = new Vector2(0, -20);
            velocityIterations = 8;
            positionIterations = 3;
            ignored.Clear();
            PhysicsWorld.Clear();
        }
    }

    public class Collision2D
    {
        internal Collider2D otherCollider;
        internal Rigidbody2D rigidbody;

        public Collider2D collider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness { get; set; }
        internal float friction = 0.4f;
    }
}
