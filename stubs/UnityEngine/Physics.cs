// Stand-in for Unity's physics: rigidbodies, box and wheel colliders, raycasts and trigger messages, kept plain.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        /// <summary>
        /// Unity's enum also names FreezePositionY, FreezePositionZ, FreezeRotationX and
        /// FreezePosition. Their bits (4, 8, 16) still take effect through Free, only without
        /// names.
        /// </summary>
        None = 0, FreezePositionX = 2,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
    }

    public struct JointSpring
    {
        public float spring, damper;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip;
    }

    public struct WheelHit
    {
        public Vector3 point, normal;
        public float forwardSlip, sidewaysSlip;
    }

    public static partial class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if ((uint)layer1 < 32 && (uint)layer2 < 32)
            {
                ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
            }
        }

        internal static void ResetState()
        {
            gravity = new Vector3(0, -9.81f, 0);
            ignored = new bool[32, 32];
            touching.Clear();
        }

        /// <summary>
        /// Only enabled, solid box colliders off layer 2 are tested, so other collider kinds are
        /// never hit. Unity tests every collider type and by default also hits triggers
        /// (queriesHitTriggers starts true), which this stub always skips.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            var boxes = new List<Shape>();
            foreach (BoxCollider b in Object.ActiveComponents<BoxCollider>())
            {
                if (b.enabled && !b.isTrigger && b.gameObject.layer != 2)
                {
                    boxes.Add(b.GetShape());
                }
            }
            return Cast(boxes, origin, direction, maxDistance, out hitInfo, null, -1);
        }

        // Nearest hit on non-trigger boxes; skips colliders of `skip` and, for a layer >= 0, layers it ignores.
        internal static bool Cast(List<Shape> shapes, Vector3 o, Vector3 dir, float max, out RaycastHit hit, Rigidbody skip, int layer)
        {
            hit = default;
            dir = dir.normalized;
            bool found = false;
            foreach (Shape s in shapes)
            {
                if (s.r >= 0 || s.col.isTrigger || (layer >= 0 && ignored[layer, s.col.gameObject.layer]))
                {
                    continue;
                }
                if (RayBox(s, o, dir, out float t, out Vector3 n) && t <= max && (!found || t < hit.distance)
                    && ((object)skip == null || !ReferenceEquals(s.rb ?? s.col.attachedRigidbody, skip)))
                {
                    found = true;
                    hit = new RaycastHit { collider = s.col, point = o + dir * t, normal = n, distance = t };
                }
            }
            return found;
        }

        static bool RayBox(in Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 p = o - s.c;
            n = Vector3.zero;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = s.Ax(i);
                float h = s.H(i), po = Vector3.Dot(p, a), dd = Vector3.Dot(d, a);
                if (Mathf.Abs(dd) < 1e-9f)
                {
                    if (Mathf.Abs(po) > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - po) / dd, t2 = (h - po) / dd;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    n = dd > 0 ? -a : a;
                }
                tmax = Mathf.Min(tmax, t2);
            }
            if (tmin < 0 || tmin > tmax)
            {
                return false;
            }
            t = tmin;
            return true;
        }

        /// <summary>
        /// Bodies collide only with scenery that has no rigidbody, never with each other, and no
        /// OnCollision messages are sent. Unity resolves body-against-body contacts and sends
        /// collision messages.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Shape> world = Shapes();
            foreach (Shape s in world)
            {
                if (s.col is WheelCollider w && s.rb != null)
                {
                    w.Sense(world, s.rb, dt);
                }
            }
            var bodies = new List<Rigidbody>(Object.ActiveComponents<Rigidbody>());
            foreach (Rigidbody rb in bodies)
            {
                rb.Step(dt, world);
            }
            Contacts(world);
            Triggers(Shapes());
        }

        static List<Shape> Shapes()
        {
            var list = new List<Shape>();
            foreach (Collider c in Object.ActiveComponents<Collider>())
            {
                if (c.enabled)
                {
                    Shape s = c.GetShape();
                    s.rb = c.attachedRigidbody;
                    list.Add(s);
                }
            }
            return list;
        }

        // A moving body's solid box is pushed out of the solid scenery it sinks into, along the axis of least overlap.
        // The scenery has no rigidbody, so the shapes taken before the step still hold for it; a body's box is taken anew.
        static void Contacts(List<Shape> all)
        {
            foreach (Shape a in all)
            {
                if (a.r >= 0 || a.col.isTrigger || (object)a.rb == null || a.rb.isKinematic)
                {
                    continue;
                }
                Shape moved = a.col.GetShape();
                foreach (Shape b in all)
                {
                    if ((object)b.rb == null && b.r < 0 && !b.col.isTrigger && !ignored[a.col.gameObject.layer, b.col.gameObject.layer]
                        && Least(moved, b, out Vector3 n, out float depth))
                    {
                        a.rb.Separate(n, depth);
                        moved = a.col.GetShape();
                    }
                }
            }
        }

        /// <summary>
        /// Only OnTriggerEnter is raised, on the first step a pair overlaps. Unity also sends
        /// OnTriggerStay each step and OnTriggerExit when the pair parts.
        /// </summary>
        static void Triggers(List<Shape> all)
        {
            var now = new HashSet<(Collider, Collider)>(new PairComparer());
            for (int i = 0; i < all.Count; i++)
            {
                Shape a = all[i];
                if ((object)a.rb == null)
                {
                    continue;
                }
                for (int j = 0; j < all.Count; j++)
                {
                    Shape b = all[j];
                    if (j == i || ((object)b.rb != null && (j < i || ReferenceEquals(a.rb, b.rb))) || !(a.col.isTrigger || b.col.isTrigger)
                        || ignored[a.col.gameObject.layer, b.col.gameObject.layer] || !Overlap(a, b))
                    {
                        continue;
                    }
                    now.Add((a.col, b.col));
                }
            }
            var entered = new List<(Collider, Collider)>();
            foreach (var p in now)
            {
                if (!touching.Contains(p))
                {
                    entered.Add(p);
                }
            }
            touching = now;
            foreach (var (a, b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        static void Send(Collider c, Collider other)
        {
            GameObject g = c.gameObject;
            g.SendToScripts("OnTriggerEnter", other);
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, g))
            {
                rb.gameObject.SendToScripts("OnTriggerEnter", other);
            }
        }

        static bool Overlap(in Shape a, in Shape b)
        {
            Vector3 d = b.c - a.c;
            float ra = a.r >= 0 ? a.r : a.h.magnitude, rb = b.r >= 0 ? b.r : b.h.magnitude;
            if (d.sqrMagnitude > (ra + rb) * (ra + rb))
            {
                return false;
            }
            if (a.r >= 0 && b.r >= 0)
            {
                return true;
            }
            if (a.r >= 0 || b.r >= 0)
            {
                Shape box = a.r >= 0 ? b : a, ball = a.r >= 0 ? a : b;
                Vector3 p = ball.c - box.c, q = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 ax = box.Ax(i);
                    q += ax * Mathf.Clamp(Vector3.Dot(p, ax), -box.H(i), box.H(i));
                }
                return (p - q).sqrMagnitude <= ball.r * ball.r;
            }
            return Least(a, b, out _, out _);
        }

        // Boxes overlap unless an axis parts them; n is the axis of least overlap, turned from b towards a.
        static bool Least(in Shape a, in Shape b, out Vector3 n, out float depth)
        {
            Vector3 d = a.c - b.c;
            n = Vector3.zero;
            depth = float.PositiveInfinity;
            for (int k = 0; k < 15; k++)
            {
                Vector3 m = k < 3 ? a.Ax(k) : k < 6 ? b.Ax(k - 3) : Vector3.Cross(a.Ax((k - 6) / 3), b.Ax(k % 3));
                if (m.sqrMagnitude < 1e-8f)
                {
                    continue;
                }
                m = m.normalized;
                float dm = Vector3.Dot(d, m), o = a.Extent(m) + b.Extent(m) - Mathf.Abs(dm);
                if (o < 0)
                {
                    return false;
                }
                if (o < depth)
                {
                    (depth, n) = (o, dm < 0 ? -m : m);
                }
            }
            return true;
        }

        // A collider's world geometry for one step: an oriented box (r < 0) or a sphere of radius r.
        internal struct Shape
        {
            public Collider col;
            public Rigidbody rb;
            public Vector3 c, h, x, y, z;
            public float r;

            public Vector3 Ax(int i) => i == 0 ? x : i == 1 ? y : z;
            public float H(int i) => i == 0 ? h.x : i == 1 ? h.y : h.z;
            public float Extent(Vector3 n) => h.x * Mathf.Abs(Vector3.Dot(x, n)) + h.y * Mathf.Abs(Vector3.Dot(y, n)) + h.z * Mathf.Abs(Vector3.Dot(z, n));
        }

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q) =>
                (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)) || (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));

            public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }
    }

    public class Rigidbody : Component
    {
        // Inertia is isotropic: mass × this, about every axis through the centre of mass.
        const float InertiaPerMass = 1f, Friction = 0.6f;

        public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
        public Vector3 velocity, angularVelocity, centerOfMass;
        public bool isKinematic, useGravity = true;
        public RigidbodyConstraints constraints;
        Vector3 accel, deltaV, angAccel, deltaW;

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        internal Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Add(ref accel, ref deltaV, force, mass, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Add(ref angAccel, ref deltaW, torque, mass * InertiaPerMass, mode);
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        static void Add(ref Vector3 rate, ref Vector3 change, Vector3 f, float m, ForceMode mode)
        {
            if (mode == ForceMode.Force) rate += f / m;
            else if (mode == ForceMode.Acceleration) rate += f;
            else if (mode == ForceMode.Impulse) change += f / m;
            else change += f;
        }

        static Vector3 Free(Vector3 v, RigidbodyConstraints c, int bit)
        {
            int k = (int)c;
            return new Vector3((k & bit) != 0 ? 0 : v.x, (k & bit * 2) != 0 ? 0 : v.y, (k & bit * 4) != 0 ? 0 : v.z);
        }

        internal void Step(float dt, List<Physics.Shape> world)
        {
            if (isKinematic)
            {
                accel = deltaV = angAccel = deltaW = Vector3.zero;
                return;
            }
            Transform t = transform;
            Vector3 pos = t.position;
            Quaternion rot = t.rotation;
            Vector3 arm = worldCenterOfMass - pos, com = pos + arm, lift = Vector3.zero;
            var floors = new List<Vector3>();
            foreach (Physics.Shape s in world)
            {
                if (s.col is WheelCollider w && ReferenceEquals(s.rb, this) && w.grounded)
                {
                    w.Push(this, com, ref lift, floors);
                }
            }
            velocity += (useGravity ? Physics.gravity : Vector3.zero) * dt + accel * dt + deltaV;
            angularVelocity += angAccel * dt + deltaW;
            foreach (Vector3 n in floors)
            {
                float vn = Vector3.Dot(velocity, n);
                if (vn < 0)
                {
                    velocity -= n * vn;
                }
            }
            velocity = Free(velocity * Mathf.Max(0, 1 - drag * dt), constraints, 2);
            angularVelocity = Free(angularVelocity * Mathf.Max(0, 1 - angularDrag * dt), constraints, 16);
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
            com += velocity * dt + Free(lift, constraints, 2);
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0)
            {
                Quaternion q = Quaternion.AngleAxis(angle, angularVelocity);
                arm = q * arm;
                t.rotation = (q * rot).Normalized();
            }
            t.position = com - arm;
            accel = deltaV = angAccel = deltaW = Vector3.zero;
        }

        // Pushed out of scenery by depth along its normal n, keeping no velocity into it (no bounce); the
        // surface's grip, Unity's default friction, takes sliding speed off in step with the speed it stopped.
        internal void Separate(Vector3 n, float depth)
        {
            transform.position += Free(n * depth, constraints, 2);
            float vn = Vector3.Dot(velocity, n);
            if (vn < 0)
            {
                Vector3 slide = velocity - n * vn;
                velocity = slide * Mathf.Max(0, 1 + Friction * vn / Mathf.Max(slide.magnitude, 1e-6f));
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual Physics.Shape GetShape() => new Physics.Shape { col = this, c = transform.position, r = 0 };
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal override Physics.Shape GetShape()
        {
            Transform t = transform;
            Quaternion q = t.rotation;
            Vector3 s = t.lossyScale;
            return new Physics.Shape
            {
                col = this, c = t.TransformPoint(center), r = -1, x = q * Vector3.right, y = q * Vector3.up, z = q * Vector3.forward,
                h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f
            };
        }
    }

    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, suspensionDistance = 0.3f, motorTorque, steerAngle;
        public JointSpring suspensionSpring = new JointSpring { spring = 35000, damper = 4500 };
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f };
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f };
        internal bool grounded;
        WheelHit hit;
        float dist, compression, compressionSpeed, spin, turns;
        Vector3 middle, fwd, side, pointVelocity;

        /// <summary>
        /// Worked out from the ground speed along the wheel, so it is zero when the body stands
        /// still whatever motorTorque is, and an airborne wheel keeps following the body's speed.
        /// Unity's rpm comes from the simulated wheel spin.
        /// </summary>
        public float rpm => turns;

        /// <summary>
        /// forwardSlip is never set, so it is always 0, and the hit carries no collider or force.
        /// Unity fills these from the simulated tyre.
        /// </summary>
        public bool GetGroundHit(out WheelHit wheelHit)
        {
            wheelHit = hit;
            return grounded;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            Transform t = transform;
            pos = t.TransformPoint(center) - t.up * (grounded ? Mathf.Clamp(dist - radius, 0, suspensionDistance) : suspensionDistance);
            quat = t.rotation * Quaternion.Euler(0, steerAngle, 0) * Quaternion.Euler(spin, 0, 0);
        }

        internal override Physics.Shape GetShape() => new Physics.Shape { col = this, c = transform.TransformPoint(center), r = radius };

        // Casts the suspension ray (started higher by what the wheel falls this step, so a fast drop still finds the ground).
        internal void Sense(List<Physics.Shape> world, Rigidbody rb, float dt)
        {
            Transform t = transform;
            Vector3 up = t.up;
            Quaternion steer = t.rotation * Quaternion.Euler(0, steerAngle, 0);
            middle = t.TransformPoint(center);
            pointVelocity = rb.velocity + Vector3.Cross(rb.angularVelocity, middle - rb.worldCenterOfMass);
            float above = radius + Mathf.Max(0, -Vector3.Dot(pointVelocity, up)) * dt, old = compression;
            grounded = Physics.Cast(world, middle + up * above, -up, above + suspensionDistance + radius, out RaycastHit h, rb, gameObject.layer);
            Vector3 n = grounded ? h.normal : up;
            fwd = Vector3.ProjectOnPlane(steer * Vector3.forward, n).normalized;
            side = Vector3.Cross(n, fwd);
            float vf = Vector3.Dot(pointVelocity, fwd), vs = Vector3.Dot(pointVelocity, side);
            turns = vf / (2 * Mathf.PI * radius) * 60;
            spin = Mathf.Repeat(spin + turns * 6 * dt, 360);
            if (grounded)
            {
                dist = h.distance - above;
                compression = Mathf.Clamp(suspensionDistance + radius - dist, 0, suspensionDistance);
                compressionSpeed = (compression - old) / dt;
                hit = new WheelHit { point = h.point, normal = n, sidewaysSlip = vs / Mathf.Max(1, Mathf.Abs(vf)) };
            }
            else
            {
                compression = 0;
                hit = default;
            }
        }

        // Spring, damper, grip and drive of a grounded wheel; a wheel sunk past its radius lifts the body out.
        internal void Push(Rigidbody rb, Vector3 com, ref Vector3 lift, List<Vector3> floors)
        {
            Vector3 n = hit.normal;
            Vector3 push = n * Mathf.Max(0, suspensionSpring.spring * compression + suspensionSpring.damper * compressionSpeed);
            rb.AddForce(push);
            rb.AddTorque(Vector3.Cross(middle - com, push));
            // Sideways grip takes away half of the sideways speed each step, and drive is
            // motorTorque / radius, with no slip limit. forwardFriction and sidewaysFriction are
            // never read, unlike Unity, where those friction curves set the tyre forces.
            rb.AddForce(side * (-0.5f * Vector3.Dot(pointVelocity, side)), ForceMode.VelocityChange);
            rb.AddForce(fwd * (motorTorque / radius));
            if (dist < radius)
            {
                floors.Add(n);
                Vector3 up = (radius - dist) * Vector3.Dot(n, transform.up) * n;
                if (up.sqrMagnitude > lift.sqrMagnitude)
                {
                    lift = up;
                }
            }
        }
    }
}
