// Stand-in for Unity's 3D physics: Rigidbody, SphereCollider, BoxCollider (axis-aligned), the
// collision and trigger messages, Physics.Raycast, Ray and Plane. No gravity; one plain step per
// fixed update: forces, drag, motion, then contacts (push apart and bounce for solid pairs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool useGravity = true;
        bool m_IsKinematic;
        [NonSerialized] public Vector3 velocity, angularVelocity;
        [NonSerialized] Vector3 m_Force, m_Accel;

        // A kinematic body is moved by scripts only: forces are dropped and it has no velocity.
        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; if (value) { velocity = angularVelocity = m_Force = m_Accel = Vector3.zero; } }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: m_Force += force; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }
        // Angular motion is tracked (angularVelocity) but the body is not turned; inertia is taken as mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: angularVelocity += torque * dt / mass; break;
                case ForceMode.Acceleration: angularVelocity += torque * dt; break;
                case ForceMode.Impulse: angularVelocity += torque / mass; break;
                case ForceMode.VelocityChange: angularVelocity += torque; break;
            }
            if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
        }

        internal void Step(float dt)
        {
            if (m_IsKinematic) { m_Force = m_Accel = Vector3.zero; return; }
            velocity += (m_Force / mass + m_Accel) * dt;
            m_Force = m_Accel = Vector3.zero;
            velocity *= 1f / (1f + drag * dt);
            angularVelocity *= 1f / (1f + angularDrag * dt);
            if (velocity.sqrMagnitude > 0f) transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;
        [NonSerialized] internal int m_Id;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal Vector3 WorldHalf
        {
            get { Vector3 h = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z)); }
        }
    }

    /// <summary>
    /// Unity's Collision also reports contact points and impulse; this one carries only the other
    /// collider, its body and the relative velocity.
    /// </summary>
    public class Collision
    {
        Collider m_Collider;
        Rigidbody m_Body;
        Vector3 m_RelativeVelocity;
        internal Collision(Collider other, Rigidbody body, Vector3 relativeVelocity)
        {
            m_Collider = other; m_Body = body; m_RelativeVelocity = relativeVelocity;
        }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Body; } }
        public Transform transform { get { return m_Body != null ? m_Body.transform : m_Collider.transform; } }
        public GameObject gameObject { get { return m_Body != null ? m_Body.gameObject : m_Collider.gameObject; } }
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        internal Collider m_Collider;
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody rb = rigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        // False when the ray is parallel to the plane or the plane lies behind its origin.
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        // Contacts closer than this count as touching (Unity's default contact offset).
        const float Skin = 0.01f;
        /// <summary>
        /// Every solid contact bounces with this fixed factor, whatever material is involved; in
        /// Unity the default physic material has zero bounciness, so such bodies would not bounce
        /// back.
        /// </summary>
        const float Restitution = 0.6f;
        static int s_NextId;
        static Dictionary<long, bool> s_Contacts = new Dictionary<long, bool>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            Vector3 o = ray.origin, d = ray.direction;
            if (d.sqrMagnitude == 0f) return false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                float t; Vector3 n;
                if (!(c is SphereCollider s ? RaySphere(o, d, s.WorldCenter, s.WorldRadius, out t, out n)
                    : c is BoxCollider b && RayBox(o, d, b.WorldCenter, b.WorldHalf, out t, out n))) continue;
                if (t > maxDistance || (found && t >= hitInfo.distance)) continue;
                found = true;
                hitInfo = new RaycastHit { point = o + d * t, normal = n, distance = t, m_Collider = c };
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        // A ray starting inside a collider does not hit it, as in Unity.
        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t, out Vector3 n)
        {
            t = 0; n = Vector3.zero;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), k = m.sqrMagnitude - r * r;
            if (k <= 0f || b > 0f) return false;
            float disc = b * b - k;
            if (disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            n = (o + d * t - c) / r;
            return true;
        }
        static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 h, out float t, out Vector3 n)
        {
            t = 0; n = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float lo = c[i] - h[i], hi = c[i] + h[i];
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            t = tmin;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            return true;
        }

        // How far two shapes overlap (negative: apart) and the contact normal pointing from a to b.
        // A sphere's extent is its radius on each axis, a box's its half size.
        static float Overlap(bool sphereA, Vector3 ca, Vector3 ea, bool sphereB, Vector3 cb, Vector3 eb, out Vector3 n)
        {
            if (sphereA && sphereB)
            {
                Vector3 d = cb - ca;
                float dist = d.magnitude;
                n = dist > 1e-6f ? d / dist : Vector3.right;
                return ea.x + eb.x - dist;
            }
            if (!sphereA && sphereB) { float o = Overlap(true, cb, eb, false, ca, ea, out n); n = -n; return o; }
            if (sphereA)
            {
                Vector3 q = new Vector3(Mathf.Clamp(ca.x, cb.x - eb.x, cb.x + eb.x), Mathf.Clamp(ca.y, cb.y - eb.y, cb.y + eb.y), Mathf.Clamp(ca.z, cb.z - eb.z, cb.z + eb.z));
                Vector3 d = q - ca;
                float dist = d.magnitude;
                if (dist > 1e-6f) { n = d / dist; return ea.x - dist; }
                // Centre inside the box: leave through the nearest face.
                float best = float.PositiveInfinity;
                n = Vector3.right;
                for (int i = 0; i < 3; i++)
                {
                    float up = cb[i] + eb[i] - ca[i], down = ca[i] - (cb[i] - eb[i]);
                    if (up < best) { best = up; n = Vector3.zero; n[i] = -1f; }
                    if (down < best) { best = down; n = Vector3.zero; n[i] = 1f; }
                }
                return ea.x + best;
            }
            float depth = float.PositiveInfinity;
            n = Vector3.right;
            for (int i = 0; i < 3; i++)
            {
                float o = ea[i] + eb[i] - Mathf.Abs(cb[i] - ca[i]);
                if (o < depth) { depth = o; n = Vector3.zero; n[i] = cb[i] >= ca[i] ? 1f : -1f; }
            }
            return depth;
        }

        struct Message { public GameObject target; public string method; public object arg; }

        /// <summary>
        /// Only OnTriggerEnter, OnCollisionEnter and OnCollisionStay are ever sent here; unlike
        /// Unity, there is no OnTriggerStay, OnTriggerExit or OnCollisionExit when contacts persist
        /// or end.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(dt);

            List<Collider> cols = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (c is SphereCollider || c is BoxCollider)) cols.Add(c);
            int count = cols.Count;
            Rigidbody[] bodies = new Rigidbody[count];
            Vector3[] centers = new Vector3[count], extents = new Vector3[count];
            bool[] spheres = new bool[count];
            for (int i = 0; i < count; i++)
            {
                Collider c = cols[i];
                if (c.m_Id == 0) c.m_Id = ++s_NextId;
                bodies[i] = c.attachedRigidbody;
                centers[i] = c.WorldCenter;
                spheres[i] = c is SphereCollider;
                extents[i] = c is SphereCollider s ? Vector3.one * s.WorldRadius : ((BoxCollider)c).WorldHalf;
            }

            Dictionary<long, bool> contacts = new Dictionary<long, bool>();
            List<Message> messages = new List<Message>();
            // Layers are not looked at when pairing colliders, so Unity's layer collision matrix
            // and Physics.IgnoreLayerCollision settings have no effect on these contacts.
            for (int i = 0; i < count; i++)
                for (int j = i + 1; j < count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ReferenceEquals(ra, rb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
                    // As in Unity, solid contacts need a moving (non-kinematic) body.
                    if (!trigger && !dynA && !dynB) continue;
                    Vector3 ca = centers[i], cb = centers[j], ea = extents[i], eb = extents[j];
                    if (Mathf.Abs(ca.x - cb.x) >= ea.x + eb.x + Skin || Mathf.Abs(ca.y - cb.y) >= ea.y + eb.y + Skin
                        || Mathf.Abs(ca.z - cb.z) >= ea.z + eb.z + Skin) continue;
                    Vector3 n;
                    float depth = Overlap(spheres[i], ca, ea, spheres[j], cb, eb, out n);
                    if (depth <= -Skin) continue;

                    long key = ((long)Math.Min(a.m_Id, b.m_Id) << 32) | (uint)Math.Max(a.m_Id, b.m_Id);
                    bool wasTrigger;
                    bool had = s_Contacts.TryGetValue(key, out wasTrigger);
                    contacts[key] = trigger;
                    if (trigger)
                    {
                        if (!had || !wasTrigger) { Queue(messages, a, ra, "OnTriggerEnter", b); Queue(messages, b, rb, "OnTriggerEnter", a); }
                        continue;
                    }

                    Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
                    string method = had && !wasTrigger ? "OnCollisionStay" : "OnCollisionEnter";
                    Queue(messages, a, ra, method, new Collision(b, rb, vb - va));
                    Queue(messages, b, rb, method, new Collision(a, ra, va - vb));

                    float wa = dynA ? 1f / ra.mass : 0f, wb = dynB ? 1f / rb.mass : 0f, w = wa + wb;
                    if (depth > 0f)
                    {
                        if (dynA) Move(ra, -n * (depth * wa / w), bodies, centers);
                        if (dynB) Move(rb, n * (depth * wb / w), bodies, centers);
                    }
                    float vn = Vector3.Dot(vb - va, n);
                    if (vn < 0f)
                    {
                        float jn = -(1f + Restitution) * vn / w;
                        if (dynA) ra.velocity -= n * (jn * wa);
                        if (dynB) rb.velocity += n * (jn * wb);
                    }
                }
            s_Contacts = contacts;

            foreach (Message m in messages)
                if (m.target != null && m.target.activeInHierarchy)
                    m.target.SendMessage(m.method, m.arg, SendMessageOptions.DontRequireReceiver);
        }

        static void Move(Rigidbody body, Vector3 delta, Rigidbody[] bodies, Vector3[] centers)
        {
            body.transform.position += delta;
            for (int k = 0; k < bodies.Length; k++) if (ReferenceEquals(bodies[k], body)) centers[k] += delta;
        }

        // The message goes to the collider's object and, when it is elsewhere, to its body's object.
        static void Queue(List<Message> messages, Collider c, Rigidbody body, string method, object arg)
        {
            messages.Add(new Message { target = c.gameObject, method = method, arg = arg });
            if (body != null && body.gameObject != c.gameObject) messages.Add(new Message { target = body.gameObject, method = method, arg = arg });
        }
    }
}
