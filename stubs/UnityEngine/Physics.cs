// Stand-in for Unity's physics, plain: colliders with world bounds, raycasts against those bounds,
// rigidbodies that move by their velocity each fixed step (no gravity, no contact solving), trigger
// enter/exit messages, and collision enter/stay/exit messages between overlapping solid colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }
        internal virtual Bounds LocalBounds => new Bounds(center, Vector3.one);
        /// <summary>
        /// The world box is axis-aligned and encloses the rotated and scaled local box, and
        /// raycasts and overlap tests use it; Unity tests a rotated BoxCollider's actual oriented
        /// box.
        /// </summary>
        internal Bounds bounds
        {
            get
            {
                Bounds lb = LocalBounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 c = m.MultiplyPoint(lb.center), e = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = Vector3.zero;
                    axis[i] = lb.extents[i];
                    Vector3 w = m.MultiplyVector(axis);
                    e += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
                }
                return new Bounds(c, e * 2);
            }
        }
        internal bool Works => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// A sphere is treated as the cube around it, so its corners can be hit or overlap; Unity
        /// tests the true sphere.
        /// </summary>
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        internal float mass = 1f;
        public bool isKinematic;
        public float maxAngularVelocity = 7f;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) => position = p;
        public void MoveRotation(Quaternion r) => rotation = r;
        public void WakeUp() { }

        static Vector3 Change(Vector3 f, ForceMode mode, float mass) =>
            mode == ForceMode.Force ? f * (Time.fixedDeltaTime / mass)
            : mode == ForceMode.Acceleration ? f * Time.fixedDeltaTime
            : mode == ForceMode.Impulse ? f / mass : f;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += Change(force, mode, mass);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            // Torque is divided by mass here; Unity applies torque through the body's inertia
            // tensor.
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + Change(rotation * torque, mode, mass), maxAngularVelocity);
        }

        internal void Integrate(float dt)
        {
            position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * rotation;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Collider otherCollider)
        {
            this.point = point; this.otherCollider = otherCollider;
        }
        public Vector3 point { get; }
        public Collider otherCollider { get; }
    }

    /// <summary>What the physics step reports to one of two touching colliders.</summary>
    public class Collision
    {
        internal Collision(Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(), colliding = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); colliding.Clear(); }

        static IEnumerable<Collider> Colliders() => Engine.components.OfType<Collider>().Where(c => c.Works).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.bounds.IntersectRay(ray, out float d, out Vector3 n) && d <= best)
                {
                    best = d;
                    found = true;
                    hit = new RaycastHit { point = ray.origin + ray.direction * d, normal = n, distance = d, collider = c };
                }
            }
            return found;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody r in Engine.components.OfType<Rigidbody>().Where(r => !r.isKinematic && r.gameObject.activeInHierarchy).ToList())
                r.Integrate(dt);

            List<Collider> all = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in all.Where(c => c.isTrigger))
                foreach (Collider o in all)
                {
                    Rigidbody body = o.attachedRigidbody;
                    // A pair counts only when the other collider has a Rigidbody, so a trigger
                    // with a Rigidbody passing a static collider gives no events here; Unity sends
                    // them when either side has one.
                    if (o == t || body == null || body == t.attachedRigidbody || (o.isTrigger && o.id < t.id && t.attachedRigidbody != null)) continue;
                    if (t.bounds.Intersects(o.bounds)) now.Add((t, o));
                }
            // Only enter and exit are sent here; this stub never sends OnTriggerStay, which Unity
            // sends each physics step while the pair overlaps.
            foreach (var (t, o) in now.Where(p => !touching.Contains(p)).ToList()) Pair(t, o, "OnTriggerEnter");
            foreach (var (t, o) in touching.Where(p => !now.Contains(p)).ToList())
                if (t.Works && o.Works) Pair(t, o, "OnTriggerExit");
            touching = now;

            var solid = all.Where(c => !c.isTrigger).ToList();
            now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in solid)
                foreach (Collider b in solid)
                {
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.id >= b.id || ra == rb || !Moving(ra) && !Moving(rb)) continue;
                    if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var (a, b) in now) Collide(a, b, colliding.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter");
            foreach (var (a, b) in colliding.Where(p => !now.Contains(p)).ToList())
                if (a.Works && b.Works) Collide(a, b, "OnCollisionExit");
            colliding = now;
        }

        static bool Moving(Rigidbody r) => r != null && !r.isKinematic;

        static Vector3 Velocity(Collider c) => c.attachedRigidbody?.velocity ?? Vector3.zero;

        /// <summary>Each side gets the other's velocity relative to its own and one contact at the middle of the overlap.</summary>
        static void Collide(Collider a, Collider b, string message)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 point = Vector3.zero;
            for (int i = 0; i < 3; i++) point[i] = (Math.Max(ba.min[i], bb.min[i]) + Math.Min(ba.max[i], bb.max[i])) / 2;
            if (a.Works && b.Works) a.gameObject.SendMessage(message, new Collision(Velocity(b) - Velocity(a), new ContactPoint(point, b)), SendMessageOptions.DontRequireReceiver);
            if (a.Works && b.Works) b.gameObject.SendMessage(message, new Collision(Velocity(a) - Velocity(b), new ContactPoint(point, a)), SendMessageOptions.DontRequireReceiver);
        }

        static void Pair(Collider t, Collider o, string message)
        {
            if (t.Works && o.Works) t.gameObject.SendMessage(message, o, SendMessageOptions.DontRequireReceiver);
            if (t.Works && o.Works) o.gameObject.SendMessage(message, t, SendMessageOptions.DontRequireReceiver);
        }
    }
}
