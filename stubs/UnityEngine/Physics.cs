// Stand-in for the engine's physics (plain: axis-aligned boxes, no collision response). Not engine code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        // World-space box; rotation is ignored.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// For a rotated object, Unity's bounds encloses the rotated box. Here the box keeps its
        /// unrotated size, so casts against turned boxes can hit or miss differently.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
                return new Bounds(c, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
    }

    public struct RaycastHit
    {
        internal Collider col;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return col; } }
        /// <summary>
        /// Always the collider's own transform; Unity's RaycastHit.transform gives the attached
        /// Rigidbody's transform when the hit collider has one.
        /// </summary>
        public Transform transform { get { return col != null ? col.transform : null; } }
        public Rigidbody rigidbody { get { return col != null ? col.attachedRigidbody : null; } }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        Vector3 accel; // accumulated force/mass and acceleration until the next fixed step

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: accel += force / mass; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        internal override void OnEngineFixedStep(float dt)
        {
            Vector3 a = accel;
            accel = Vector3.zero;
            if (isKinematic) return;
            if (useGravity) a += Physics.gravity;
            velocity += a * dt;
            transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static Physics() { EngineLoop.Resetting += () => gravity = new Vector3(0, -9.81f, 0); }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h; return Raycast(origin, direction, out h, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(origin, direction, 0, maxDistance, layerMask, false), out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h; return Raycast(ray.origin, ray.direction, out h, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0, maxDistance, layerMask, false).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(Cast(origin, direction, radius, maxDistance, layerMask, false), out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // Colliders the sphere overlaps at the start come back with distance 0, point zero and normal -direction.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask, true).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return CheckCapsule(position, position, radius, layerMask);
        }

        // The segment start-end against each box widened by radius.
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
        {
            // Widening the box by radius on every axis keeps its corners square. Near a box's edge
            // or corner, this reports overlap where Unity's exact sphere or capsule test gives
            // false.
            Vector3 d = end - start;
            foreach (Collider c in Candidates(layerMask))
            {
                float t0 = 0, t1 = 1; int axis;
                if (Slab(c.bounds, radius, start, d, ref t0, ref t1, out axis)) return true;
            }
            return false;
        }

        static List<Collider> Candidates(int layerMask)
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    list.Add(c);
            return list;
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit best)
        {
            best = default(RaycastHit);
            bool any = false;
            foreach (RaycastHit h in hits)
                if (!any || h.distance < best.distance) { best = h; any = true; }
            return any;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool reportOverlaps)
        {
            var hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-6f) return hits;
            Vector3 dir = direction / len;
            foreach (Collider c in Candidates(layerMask))
            {
                float t0 = float.NegativeInfinity, t1 = maxDistance; int axis;
                if (!Slab(c.bounds, radius, origin, dir, ref t0, ref t1, out axis) || t1 < 0) continue;
                if (t0 < 0)
                {
                    // Starts inside: a ray does not hit the box it starts in.
                    if (reportOverlaps && radius > 0) hits.Add(new RaycastHit { col = c, point = Vector3.zero, normal = -dir, distance = 0 });
                    continue;
                }
                Vector3 n = Vector3.zero;
                n[axis] = dir[axis] > 0 ? -1 : 1;
                hits.Add(new RaycastHit { col = c, point = origin + dir * t0 - n * radius, normal = n, distance = t0 });
            }
            return hits;
        }

        // Clips the line o + d*t, t in [t0, t1], to the box widened by r; axis is the entry face's axis.
        static bool Slab(Bounds b, float r, Vector3 o, Vector3 d, ref float t0, ref float t1, out int axis)
        {
            axis = 0;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float lo = min[i] - r, hi = max[i] + r;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float a = (lo - o[i]) / d[i], c = (hi - o[i]) / d[i];
                if (a > c) { float s = a; a = c; c = s; }
                if (a > t0) { t0 = a; axis = i; }
                if (c < t1) t1 = c;
                if (t0 > t1) return false;
            }
            return true;
        }
    }
}
