// Stand-in for UnityEngine (Unity engine): Physics raycasts against collider bounds, Collider, BoxCollider, CapsuleCollider, MeshCollider, Rigidbody falling under gravity, RaycastHit
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Vector2 textureCoord;
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        // Box in local space; the world bounds are the box of its transformed corners.
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Bounds bounds
        {
            get
            {
                Vector3 c = LocalCenter, h = LocalSize * 0.5f;
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++)
                {
                    var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // Ray against the world bounds (slab test).
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var b = bounds;
            Vector3 min = b.min, max = b.max, o = ray.origin, d = ray.direction;
            // The ray starts at distance 0, so an origin inside the bounds hits at distance 0 at
            // the origin itself. Unity's raycasts skip colliders that contain the origin.
            float tmin = 0f, tmax = maxDistance;
            int axis = -1;
            float sign = 0f;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float mn = a == 0 ? min.x : a == 1 ? min.y : min.z, mx = a == 0 ? max.x : a == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-8f) { if (oa < mn || oa > mx) return false; continue; }
                float t1 = (mn - oa) / da, t2 = (mx - oa) / da;
                float s = -1f;
                if (t1 > t2) { var tt = t1; t1 = t2; t2 = tt; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = a; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            var p = ray.GetPoint(tmin);
            var size = max - min;
            hitInfo = new RaycastHit
            {
                m_Collider = this,
                point = p,
                distance = tmin,
                normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : axis == 2 ? new Vector3(0, 0, sign) : -d,
                textureCoord = new Vector2(size.x > 0f ? (p.x - min.x) / size.x : 0f, size.y > 0f ? (p.y - min.y) / size.y : 0f)
            };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f); } }
    }

    /// <summary>
    /// A mesh collider here is a unit box around its transform whatever the mesh is, where Unity
    /// tests the mesh itself.
    /// </summary>
    public class MeshCollider : Collider { }

    // Falls under gravity frame by frame while useGravity is on (no collision).
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        static readonly Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        [NonSerialized] Vector3 m_Velocity;

        void Update()
        {
            if (!useGravity) return;
            m_Velocity += s_Gravity * Time.deltaTime;
            transform.position += m_Velocity * Time.deltaTime;
        }
    }

    public static class Physics
    {
        static List<RaycastHit> Hits(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
                if (c.enabled && c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            var hits = Hits(ray, Mathf.Infinity);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return Hits(ray, maxDistance).ToArray(); }
    }
}
