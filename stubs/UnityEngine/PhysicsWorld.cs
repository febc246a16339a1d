// Stand-in plumbing for Unity's 2D physics (Unity engine, not rebuilt): one Aether.Physics2D world, stepped after each
// FixedUpdate pass. Before the step the Rigidbody2D/Collider2D/Joint2D components are brought into it (a transform that
// code moved is teleported there); after it, poses go back to the transforms and the touching pairs become
// OnCollisionEnter2D/Exit2D and OnTriggerEnter2D/Exit2D messages. Unity units are Aether metres.
using System;
using System.Collections.Generic;
using nkast.Aether.Physics2D.Collision;
using nkast.Aether.Physics2D.Collision.Shapes;
using nkast.Aether.Physics2D.Common;
using nkast.Aether.Physics2D.Common.Decomposition;
using nkast.Aether.Physics2D.Dynamics;
using nkast.Aether.Physics2D.Dynamics.Contacts;
using AVec = nkast.Aether.Physics2D.Common.Vector2;
using ATransform = nkast.Aether.Physics2D.Common.Transform;
using ASettings = nkast.Aether.Physics2D.Settings;
using ACollision = nkast.Aether.Physics2D.Collision.Collision;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        static World world;
        static Body ground;
        static bool hooked;
        static int nextId;
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Joint2D> joints = new List<Joint2D>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();

        internal static void Track(Component c)
        {
            if (!hooked) { hooked = true; Host.FixedStep += Step; }
            if (c is Rigidbody2D r) bodies.Add(r);
            else if (c is Collider2D col) { col.id = ++nextId; colliders.Add(col); }
            else if (c is Joint2D j) joints.Add(j);
        }

        internal static void Untrack(Component c)
        {
            if (c is Rigidbody2D r) { RemoveBody(r); bodies.Remove(r); }
            else if (c is Collider2D col) { RemoveCollider(col); colliders.Remove(col); Physics2D.ignored.RemoveWhere(p => ReferenceEquals(p.Item1, col) || ReferenceEquals(p.Item2, col)); }
            else if (c is Joint2D j) { RemoveJoint(j); joints.Remove(j); }
        }

        internal static void Clear()
        {
            bodies.Clear(); colliders.Clear(); joints.Clear(); touching.Clear(); overlapping.Clear();
            world = null;
        }

        internal static BodyType ToAether(RigidbodyType2D t)
        {
            return t == RigidbodyType2D.Dynamic ? BodyType.Dynamic : t == RigidbodyType2D.Kinematic ? BodyType.Kinematic : BodyType.Static;
        }

        static World TheWorld()
        {
            if (world != null) return world;
            world = new World(new AVec(0, 0));  // gravity is added per body (gravityScale)
            ground = world.CreateBody(new AVec(0, 0), 0, BodyType.Static);
            world.ContactManager.ContactFilter = (a, b) => Collides(a.Tag as Collider2D, b.Tag as Collider2D);
            world.ContactManager.PreSolve = (Contact c, ref Manifold m) =>
            {
                if (!Collides(c.FixtureA.Tag as Collider2D, c.FixtureB.Tag as Collider2D)) c.Enabled = false;
            };
            return world;
        }

        // ---- transforms ----

        static float Angle(Transform t)
        {
            Vector3 x = t.rotation * new Vector3(1, 0, 0);
            return (float)Math.Atan2(x.y, x.x);
        }

        static AVec ToWorld(Transform t, Vector2 p)
        {
            Vector3 w = t.PointToWorld(p);
            return new AVec(w.x, w.y);
        }

        static bool Moved(Vector2 a, Vector2 b, float angleA, float angleB)
        {
            return Math.Abs(a.x - b.x) > 1e-4f || Math.Abs(a.y - b.y) > 1e-4f || Math.Abs(angleA - angleB) > 1e-4f;
        }

        // ---- bodies ----

        // Creates the body of an active Rigidbody2D (also for AddForce between steps).
        internal static void Ensure(Rigidbody2D rb)
        {
            if (rb.body != null || !rb.gameObject.activeInHierarchy) return;
            Vector2 pos = rb.transform.position;
            float angle = Angle(rb.transform);
            Vector2 v = rb.velocity;
            float w = rb.angularVelocity;
            rb.body = TheWorld().CreateBody(new AVec(pos.x, pos.y), angle, ToAether(rb.bodyType));
            rb.body.Tag = rb;
            rb.body.LinearDamping = rb.drag;
            rb.body.AngularDamping = rb.angularDrag;
            rb.velocity = v;
            rb.angularVelocity = w;
            rb.lastPos = pos;
            rb.lastAngle = angle;
            rb.massDirty = true;
        }

        static void RemoveBody(Rigidbody2D rb)
        {
            if (rb.body == null) return;
            Vector2 v = rb.velocity;
            float w = rb.angularVelocity;
            if (rb.body.World != null) rb.body.World.Remove(rb.body);
            rb.body = null;
            rb.velocity = v;
            rb.angularVelocity = w;
        }

        static void ApplyMass(Rigidbody2D rb)
        {
            rb.massDirty = false;
            if (rb.body.BodyType != BodyType.Dynamic) return;
            float m = Math.Max(rb.mass, 0.0001f), area = 0;
            foreach (Fixture f in rb.body.FixtureList) area += f.Shape.MassData.Area;
            if (area <= 0) { rb.body.Mass = m; return; }
            foreach (Fixture f in rb.body.FixtureList) f.Shape.Density = m / area;
            rb.body.ResetMassData();
        }

        // ---- colliders ----

        static Rigidbody2D CarrierOf(Collider2D c)
        {
            return CarrierOf(c.transform);
        }

        static Rigidbody2D CarrierOf(Transform from)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                if (rb != null) return rb;
            }
            return null;
        }

        static void RemoveFixtures(Collider2D c)
        {
            foreach (Fixture f in c.fixtures) if (f.Body != null && f.Body.World != null) f.Body.Remove(f);
            c.fixtures.Clear();
            c.builtOn = null;
        }

        static void RemoveCollider(Collider2D c)
        {
            RemoveFixtures(c);
            if (c.ownBody != null && c.ownBody.World != null) c.ownBody.World.Remove(c.ownBody);
            c.ownBody = null;
        }

        // The collider's outlines in world space (for bounds and for building fixtures).
        internal static List<Vector2> WorldPoints(Collider2D c)
        {
            Transform t = c.transform;
            List<Vector2> pts = new List<Vector2>();
            if (c is CircleCollider2D cc)
            {
                AVec o = ToWorld(t, cc.m_Offset);
                float r = Radius(cc);
                pts.Add(new Vector2(o.X - r, o.Y - r));
                pts.Add(new Vector2(o.X + r, o.Y + r));
                return pts;
            }
            foreach (Vector2[] path in c.LocalPaths())
                foreach (Vector2 p in path) pts.Add(t.PointToWorld(p));
            return pts;
        }

        static float Radius(CircleCollider2D c)
        {
            Vector3 s = c.transform.LossyScale;
            return c.m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        static void Build(Collider2D c, Body target)
        {
            RemoveFixtures(c);
            Transform t = c.transform;
            if (c is CircleCollider2D cc)
            {
                float r = Radius(cc);
                if (r > 0) c.fixtures.Add(target.CreateFixture(new CircleShape(r, 1) { Position = target.GetLocalPoint(ToWorld(t, cc.m_Offset)) }));
            }
            else
            {
                foreach (Vector2[] path in c.LocalPaths())
                {
                    Vertices v = new Vertices();
                    foreach (Vector2 p in path) v.Add(target.GetLocalPoint(ToWorld(t, p)));
                    if (v.Count < 3 || Math.Abs(v.GetSignedArea()) < 1e-6f) continue;
                    v.ForceCounterClockWise();
                    List<Vertices> parts = v.Count <= ASettings.MaxPolygonVertices && v.IsConvex()
                        ? new List<Vertices> { v }
                        : Triangulate.ConvexPartition(v, TriangulationAlgorithm.Earclip, true, 0.001f, false);
                    foreach (Vertices part in parts)
                        if (part.Count >= 3 && Math.Abs(part.GetSignedArea()) >= 1e-6f) c.fixtures.Add(target.CreateFixture(new PolygonShape(part, 1)));
                }
            }
            foreach (Fixture f in c.fixtures) { f.Tag = c; f.IsSensor = c.isTrigger; }
            c.builtOn = target;
        }

        static void SyncCollider(Collider2D c)
        {
            Rigidbody2D rb = CarrierOf(c);
            c.carrier = rb;
            Vector2 pos = c.transform.position, scale = c.transform.LossyScale;
            float angle = Angle(c.transform);
            Body target;
            float rx = 0, ry = 0, ra = 0;
            if (rb != null)
            {
                Ensure(rb);
                target = rb.body;
                if (c.ownBody != null) RemoveCollider(c);
                if (rb.gameObject != c.gameObject)
                {
                    AVec rel = target.GetLocalPoint(new AVec(pos.x, pos.y));
                    rx = (float)Math.Round(rel.X, 4); ry = (float)Math.Round(rel.Y, 4);
                    ra = (float)Math.Round(Math.IEEERemainder(angle - target.Rotation, 2 * Math.PI), 4);
                }
            }
            else
            {
                if (c.ownBody == null)
                {
                    c.ownBody = TheWorld().CreateBody(new AVec(pos.x, pos.y), angle, BodyType.Static);
                }
                else if (Moved(pos, new Vector2(c.ownBody.Position.X, c.ownBody.Position.Y), angle, c.ownBody.Rotation))
                    c.ownBody.SetTransform(new AVec(pos.x, pos.y), angle);
                target = c.ownBody;
            }
            var key = (c.version, scale.x, scale.y, rx, ry, ra, c is CircleCollider2D cc ? cc.m_Radius : 0f);
            if (c.builtOn != target || !key.Equals(c.shapeKey))
            {
                if (c.builtOn != null && c.builtOn.Tag is Rigidbody2D old) old.massDirty = true;
                Build(c, target);
                c.shapeKey = key;
                if (rb != null) rb.massDirty = true;
            }
            // Friction and bounciness come only from the carrying Rigidbody2D's sharedMaterial,
            // and a collider with no Rigidbody2D gets the defaults; in Unity a collider's own
            // sharedMaterial is used first, before the rigidbody's.
            PhysicsMaterial2D mat = rb != null ? rb.sharedMaterial : null;
            foreach (Fixture f in c.fixtures)
            {
                f.IsSensor = c.isTrigger;
                f.Restitution = mat != null ? mat.bounciness : 0;
                f.Friction = mat != null ? mat.friction : 0.4f;
            }
        }

        // ---- joints ----

        static void RemoveJoint(Joint2D j)
        {
            if (j.joint != null && j.joint.World != null) j.joint.World.Remove(j.joint);
            j.joint = null;
        }

        static void SyncJoint(Joint2D j)
        {
            Rigidbody2D own = j.GetComponent<Rigidbody2D>();
            Body b = own != null ? own.body : null;
            Body a = j.connectedBody == null ? ground : j.connectedBody.body;
            if (!j.enabled || !j.gameObject.activeInHierarchy || a == null || b == null) { RemoveJoint(j); return; }
            if (j.joint != null && (j.joint.World == null || j.joint.BodyA != a || j.joint.BodyB != b)) RemoveJoint(j);
            if (j.joint == null) { j.joint = j.Create(a, b); world.Add(j.joint); }
            j.Refresh();
        }

        // ---- layers and ignores ----

        static bool Collides(Collider2D a, Collider2D b)
        {
            if (a == null || b == null) return true;
            if (Physics2D.ignored.Contains((a, b))) return false;
            return !ProjectSettings.IgnoresLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        // ---- the step ----

        static void Step()
        {
            TheWorld();
            float dt = Time.fixedDeltaTime;

            for (int i = bodies.Count - 1; i >= 0; i--)
            {
                Rigidbody2D rb = bodies[i];
                if (rb == null) { Untrack(rb); continue; }
                if (!rb.gameObject.activeInHierarchy) { RemoveBody(rb); continue; }
                Ensure(rb);
                Vector2 pos = rb.transform.position;
                float angle = Angle(rb.transform);
                if (Moved(pos, rb.lastPos, angle, rb.lastAngle)) rb.body.SetTransform(new AVec(pos.x, pos.y), angle);
                rb.body.LinearDamping = rb.drag;
                rb.body.AngularDamping = rb.angularDrag;
            }
            for (int i = colliders.Count - 1; i >= 0; i--)
            {
                Collider2D c = colliders[i];
                if (c == null) { Untrack(c); continue; }
                if (!c.enabled || !c.gameObject.activeInHierarchy) { RemoveCollider(c); continue; }
                SyncCollider(c);
            }
            foreach (Rigidbody2D rb in bodies) if (rb.body != null && rb.massDirty) ApplyMass(rb);
            for (int i = joints.Count - 1; i >= 0; i--)
            {
                if (joints[i] == null) { Untrack(joints[i]); continue; }
                SyncJoint(joints[i]);
            }

            AVec g = new AVec(Physics2D.gravity.x, Physics2D.gravity.y) * dt;
            foreach (Rigidbody2D rb in bodies)
            {
                if (rb.body == null) continue;
                rb.preStepVelocity = rb.velocity;
                if (rb.body.BodyType == BodyType.Dynamic && rb.gravityScale != 0) rb.body.LinearVelocity += g * rb.gravityScale;
            }

            SolverIterations it = new SolverIterations
            {
                VelocityIterations = Physics2D.velocityIterations, PositionIterations = Physics2D.positionIterations,
                TOIVelocityIterations = ASettings.TOIVelocityIterations, TOIPositionIterations = ASettings.TOIPositionIterations,
                AutoClearForces = true
            };
            // Aether moves a body at most MaxTranslation (2 units) and MaxRotation per step, a const (100 units/s at 0.02 s):
            // a faster body gets the step cut into equal substeps, so the speeds a run reaches are kept.
            int n = 1;
            foreach (Rigidbody2D rb in bodies)
                if (rb.body != null && rb.body.BodyType != BodyType.Static)
                    n = Math.Max(n, (int)Math.Ceiling(Math.Max(rb.body.LinearVelocity.Length() / ASettings.MaxTranslation,
                        Math.Abs(rb.body.AngularVelocity) / ASettings.MaxRotation) * dt / 0.75f));
            for (int s = 0; s < Math.Min(n, 20); s++) world.Step(dt / Math.Min(n, 20), ref it);

            foreach (Rigidbody2D rb in bodies)
            {
                if (rb.body == null || rb.body.BodyType == BodyType.Static) continue;
                // A kinematic body inside another body's hierarchy is carried by it (a grabbed prize): its transform
                // keeps following the parent, and the body is moved there at the next step.
                if (rb.body.BodyType == BodyType.Kinematic && rb.transform.parent != null && CarrierOf(rb.transform.parent) != null) continue;
                Transform t = rb.transform;
                t.position = new Vector3(rb.body.Position.X, rb.body.Position.Y, t.position.z);
                t.rotation = Quaternion.Euler(0, 0, rb.body.Rotation * Mathf.Rad2Deg);
            }
            foreach (Rigidbody2D rb in bodies)
            {
                if (rb.body == null) continue;
                rb.lastPos = rb.transform.position;
                rb.lastAngle = Angle(rb.transform);
            }

            Report();
        }

        // ---- messages ----

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b)
        {
            return a.id < b.id ? (a, b) : (b, a);
        }

        /// <summary>
        /// Only Enter and Exit messages are sent, when a pair starts or stops touching or
        /// overlapping; Unity also sends OnCollisionStay2D and OnTriggerStay2D on each step while a
        /// pair stays in contact.
        /// </summary>
        static void Report()
        {
            HashSet<(Collider2D, Collider2D)> nowTouching = new HashSet<(Collider2D, Collider2D)>();
            for (Contact c = world.ContactList.Next; c != world.ContactList; c = c.Next)
            {
                if (!c.IsTouching || !c.Enabled || c.FixtureA.IsSensor || c.FixtureB.IsSensor) continue;
                if (c.FixtureA.Tag is Collider2D a && c.FixtureB.Tag is Collider2D b && a != b) nowTouching.Add(Pair(a, b));
            }

            HashSet<(Collider2D, Collider2D)> nowOverlapping = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D c in colliders)
            {
                if (!c.isTrigger) continue;
                foreach (Fixture f in c.fixtures)
                {
                    f.Body.GetTransform(out ATransform xa);
                    f.Shape.ComputeAABB(out AABB box, ref xa, 0);
                    world.QueryAABB(o =>
                    {
                        Collider2D oc = o.Tag as Collider2D;
                        if (oc == null || oc == c || o.Body == f.Body) return true;
                        if (f.Body.BodyType == BodyType.Static && o.Body.BodyType == BodyType.Static) return true;
                        if (!Collides(c, oc)) return true;
                        o.Body.GetTransform(out ATransform xb);
                        if (ACollision.TestOverlap(f.Shape, 0, o.Shape, 0, ref xa, ref xb)) nowOverlapping.Add(Pair(c, oc));
                        return true;
                    }, ref box);
                }
            }

            HashSet<(Collider2D, Collider2D)> wasTouching = touching, wasOverlapping = overlapping;
            touching = nowTouching;
            overlapping = nowOverlapping;
            foreach (var p in nowTouching) if (!wasTouching.Contains(p)) { SendCollision(p.Item1, p.Item2, "OnCollisionEnter2D"); SendCollision(p.Item2, p.Item1, "OnCollisionEnter2D"); }
            foreach (var p in nowOverlapping) if (!wasOverlapping.Contains(p)) { Send(p.Item1, "OnTriggerEnter2D", p.Item2); Send(p.Item2, "OnTriggerEnter2D", p.Item1); }
            foreach (var p in wasTouching) if (!nowTouching.Contains(p)) { SendCollision(p.Item1, p.Item2, "OnCollisionExit2D"); SendCollision(p.Item2, p.Item1, "OnCollisionExit2D"); }
            foreach (var p in wasOverlapping) if (!nowOverlapping.Contains(p)) { Send(p.Item1, "OnTriggerExit2D", p.Item2); Send(p.Item2, "OnTriggerExit2D", p.Item1); }
        }

        static void SendCollision(Collider2D self, Collider2D other, string message)
        {
            Vector2 vs = self.carrier != null ? self.carrier.preStepVelocity : Vector2.zero;
            Vector2 vo = other.carrier != null ? other.carrier.preStepVelocity : Vector2.zero;
            Send(self, message, new Collision2D { collider = other, otherCollider = self, rigidbody = other.carrier, relativeVelocity = vo - vs });
        }

        // To the scripts on the collider's object, and on its Rigidbody2D's object when that is another one.
        static void Send(Collider2D self, string message, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            go.Message(message, arg);
            if (self.carrier != null && self.carrier.gameObject != go) self.carrier.gameObject.Message(message, arg);
        }
    }
}
