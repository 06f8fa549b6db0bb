// Stand-in for Unity's physics: axis-aligned box colliders (spheres and upright capsules are taken as
// their boxes), rigidbodies stepped with gravity and pushed out of static colliders, raycasts that never
// hit a collider they start inside, OverlapSphere, and the OnCollisionEnter / OnTriggerStay messages.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        /// <summary>The nearest Rigidbody up the hierarchy.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }

        internal virtual Vector3 Offset => Vector3.zero;
        internal virtual Vector3 HalfSize => Vector3.zero;
        internal Vector3 Center => transform.position + transform.rotation * Offset;
        internal Vector3 Min => Center - HalfSize;
        internal Vector3 Max => Center + HalfSize;
        internal bool Live => !destroyed && m_Enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center, m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        internal override Vector3 Offset => m_Center;
        /// <summary>
        /// The box keeps this size whatever the transform's scale or rotation; Unity scales the box
        /// and turns it with the object.
        /// </summary>
        internal override Vector3 HalfSize => m_Size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal override Vector3 Offset => m_Center;
        internal override Vector3 HalfSize => Vector3.one * m_Radius;
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f, m_Height = 2f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        internal override Vector3 Offset => m_Center;
        internal override Vector3 HalfSize => new Vector3(m_Radius, Mathf.Max(m_Height * 0.5f, m_Radius), m_Radius);
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_UseGravity = true, m_IsKinematic;
        Vector3 pendingVelocity;
        Vector3? movePosition;
        Quaternion? moveRotation;

        public float mass { get => m_Mass; set => m_Mass = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public Vector3 velocity { get; set; }
        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;

        // Taken at the next physics step.
        public void MovePosition(Vector3 position) => movePosition = position;
        public void MoveRotation(Quaternion rot) => moveRotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            pendingVelocity += mode switch
            {
                ForceMode.Force => force * (Time.fixedDeltaTime / m_Mass),
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / m_Mass,
                _ => force
            };
        }

        /// <summary>A push away from the point, weaker with distance, none past the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            // With a radius of zero, a body away from the point gets no push here, while Unity
            // applies the full force at any distance.
            if (distance > explosionRadius) return;
            Vector3 dir = distance > 1e-4f ? away / distance : Vector3.up;
            AddForce(dir * (explosionForce * (1f - distance / explosionRadius)));
        }

        internal void Integrate(float dt)
        {
            if (movePosition.HasValue) transform.position = movePosition.Value;
            if (moveRotation.HasValue) transform.rotation = moveRotation.Value;
            movePosition = null;
            moveRotation = null;
            if (!m_IsKinematic)
            {
                velocity += pendingVelocity;
                if (m_UseGravity) velocity += new Vector3(0, -9.81f * dt, 0);
                transform.position += velocity * dt;
            }
            pendingVelocity = Vector3.zero;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        const float Friction = 0.6f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders() => Engine.Objects.SelectMany(o => o.GetComponents<Collider>()).Where(c => c.Live).ToArray();

        /// <summary>
        /// Without a mask every layer is tested here, while Unity's default mask leaves out the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, -1);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || Inside(origin, c)) continue;
                float t = Entry(origin, dir, c.Min, c.Max);
                if (t < best && t <= maxDistance)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c =>
            {
                Vector3 min = c.Min, max = c.Max;
                var closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();

        static bool Inside(Vector3 p, Collider c)
        {
            Vector3 min = c.Min, max = c.Max;
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        static float Entry(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float near = 0, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = Get(o, axis), da = Get(d, axis), lo = Get(min, axis), hi = Get(max, axis);
                if (System.Math.Abs(da) < 1e-7f)
                {
                    if (oa < lo || oa > hi) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) (t1, t2) = (t2, t1);
                near = System.Math.Max(near, t1);
                far = System.Math.Min(far, t2);
                if (near > far) return float.PositiveInfinity;
            }
            return near;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static Vector3 Axis(int axis, float value) =>
            axis == 0 ? new Vector3(value, 0, 0) : axis == 1 ? new Vector3(0, value, 0) : new Vector3(0, 0, value);

        // The shortest move that takes box a out of box b, or zero when they do not overlap by more than slack.
        static Vector3 Separation(Collider a, Collider b, float slack, out bool overlap)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            overlap = true;
            Vector3 best = Vector3.zero;
            float bestDepth = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float up = Get(bmax, axis) - Get(amin, axis), down = Get(amax, axis) - Get(bmin, axis);
                if (up < -slack || down < -slack) { overlap = false; return Vector3.zero; }
                if (up < bestDepth) { bestDepth = up; best = Axis(axis, up); }
                if (down < bestDepth) { bestDepth = down; best = Axis(axis, -down); }
            }
            return best;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var colliders = Colliders();
            var bodies = Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()).ToArray();
            foreach (var rb in bodies) rb.Integrate(dt);

            var owner = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            // Only colliders with no Rigidbody above them push bodies out. So two bodies, or a
            // body and a kinematic body, pass through each other here, while Unity also resolves
            // those contacts.
            var statics = colliders.Where(c => !c.isTrigger && owner[c] == null).ToArray();
            foreach (var c in colliders)
            {
                var rb = owner[c];
                if (rb == null || rb.isKinematic || c.isTrigger) continue;
                foreach (var s in statics)
                {
                    Vector3 push = Separation(c, s, 0f, out bool overlap);
                    if (!overlap || push == Vector3.zero) continue;
                    rb.transform.position += push;
                    Vector3 n = push.normalized;
                    float into = Vector3.Dot(rb.velocity, n);
                    if (into < 0) rb.velocity -= n * into;
                    // Friction slows what slides along the surface.
                    Vector3 along = rb.velocity - n * Vector3.Dot(rb.velocity, n);
                    float speed = along.magnitude;
                    if (speed > 0) rb.velocity -= along * (Mathf.Clamp(Friction * 9.81f * dt / speed, 0f, 1f));
                }
            }

            var messages = new List<(Collider to, string name, object arg)>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = owner[a], rb = owner[b];
                    if (ra == rb) continue;
                    Vector3 sep = Separation(a, b, 0.01f, out bool overlap);
                    if (!overlap) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        messages.Add((a, "OnTriggerStay", b));
                        messages.Add((b, "OnTriggerStay", a));
                        continue;
                    }
                    if (!(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Vector3 point = (Max(a.Min, b.Min) + Min(a.Max, b.Max)) * 0.5f;
                    Vector3 normal = sep == Vector3.zero ? Vector3.up : sep.normalized;
                    messages.Add((a, "OnCollisionEnter", Contact(b, point, normal)));
                    messages.Add((b, "OnCollisionEnter", Contact(a, point, -normal)));
                }
            touching = now;
            foreach (var (to, name, arg) in messages)
            {
                Engine.SendToObject(to.gameObject, name, arg);
                var body = owner[to];
                if (body != null && body.gameObject != to.gameObject) Engine.SendToObject(body.gameObject, name, arg);
            }
        }

        static Collision Contact(Collider other, Vector3 point, Vector3 normal) =>
            new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };

        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z));
        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z));

        internal static void Reset() => touching.Clear();
    }
}
