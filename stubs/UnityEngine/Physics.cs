// Stand-in for Unity's UnityEngine.Physics and its ray casting types (Ray, RaycastHit, Collider, BoxCollider, MeshCollider):
// rays are tested against the enabled colliders of active objects on the masked layers; the nearest hit wins.
// A MeshCollider is hit by its mesh's front faces (as Unity, which ignores back faces), a BoxCollider by its world axis-aligned box.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Raycast normalises the direction, has intersect on each enabled, active, unmasked collider
    /// report a distance and normal, and keeps the nearest hit no farther than maxDistance.
    /// </summary>
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_Origin; }
            set { m_Origin = value; }
        }

        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }

        public override string ToString()
        {
            return "Origin: " + m_Origin + ", Dir: " + m_Direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            // This is always the collider's own transform, whereas Unity gives the hit Rigidbody's
            // transform when there is one.
            get { return collider is null ? null : collider.transform; }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // Distance along the (normalised) ray to the first hit, or false.
        internal virtual bool intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // A ray starting inside the box hits it at distance 0.
        internal override bool intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Vector3 c = t.position + Vector3.Scale(scale, center);
            Vector3 half = Vector3.Scale(new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z)), size) / 2f;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] min = { c.x - half.x, c.y - half.y, c.z - half.z };
            float[] max = { c.x + half.x, c.y + half.y, c.z + half.z };
            double tEnter = double.NegativeInfinity, tExit = double.PositiveInfinity;
            int enterAxis = -1;
            double enterSign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                double t1 = (min[i] - o[i]) / d[i];
                double t2 = (max[i] - o[i]) / d[i];
                double sign = -1;
                if (t1 > t2)
                {
                    double tmp = t1; t1 = t2; t2 = tmp;
                    sign = 1;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    enterAxis = i;
                    enterSign = sign;
                }
                if (t2 < tExit) tExit = t2;
            }
            if (tExit < Math.Max(tEnter, 0.0)) return false;
            // Unity does not report a collider that contains the ray's origin; here such a box is
            // hit at distance 0, with the normal pointing back along the ray.
            if (tEnter <= 0)
            {
                distance = 0f;
                normal = -direction;
                return true;
            }
            distance = (float)tEnter;
            float[] n = { 0f, 0f, 0f };
            n[enterAxis] = (float)enterSign;
            normal = new Vector3(n[0], n[1], n[2]);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        // World vertex = transform position + mesh vertex scaled by the world scale (no rotation).
        internal override bool intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Mesh mesh = sharedMesh;
            if (mesh is null || mesh.vertices == null || mesh.triangles == null) return false;
            Vector3 position = transform.position;
            Vector3 scale = transform.lossyScale;
            Vector3[] local = mesh.vertices;
            int[] tris = mesh.triangles;
            Vector3[] world = new Vector3[local.Length];
            for (int i = 0; i < local.Length; i++) world[i] = position + Vector3.Scale(scale, local[i]);
            bool found = false;
            float best = float.PositiveInfinity;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 v0 = world[tris[i]], v1 = world[tris[i + 1]], v2 = world[tris[i + 2]];
                Vector3 e1 = v1 - v0, e2 = v2 - v0;
                Vector3 p = Vector3.Cross(direction, e2);
                float det = Vector3.Dot(e1, p);
                // det > 0: the ray meets the face whose normal Cross(e1, e2) points against it (the front face).
                if (det < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 s = origin - v0;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(direction, q) * inv;
                if (v < 0f || u + v > 1f) continue;
                float t = Vector3.Dot(e2, q) * inv;
                if (t < 0f || t >= best) continue;
                best = t;
                found = true;
                normal = Vector3.Cross(e1, e2).normalized;
            }
            if (found) distance = best;
            return found;
        }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return cast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hitInfo;
            return cast(origin, direction, out hitInfo, maxDistance, layerMask);
        }

        private static bool cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Engine.liveColliders())
            {
                GameObject go = c.m_GameObject;
                if (!c.enabled || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                float d;
                Vector3 n;
                if (!c.intersect(origin, dir, out d, out n) || d > best) continue;
                if (found && d == best) continue;
                best = d;
                found = true;
                hitInfo.collider = c;
                hitInfo.distance = d;
                hitInfo.point = origin + dir * d;
                hitInfo.normal = n;
            }
            return found;
        }
    }
}
