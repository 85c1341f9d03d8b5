// Stand-in for the Unity engine (it cannot run here): plain physics. Bodies move by their velocity
// and angular velocity each fixed step (no gravity, no forces); rays hit boxes, mesh triangles and
// terrain heights; a body whose collider starts to overlap another gets OnCollisionEnter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;

        /// <summary>Radians a second around the vector's direction.</summary>
        public Vector3 angularVelocity = Vector3.zero;

        [NonSerialized] internal HashSet<Collider> touching = new HashSet<Collider>();

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        /// <summary>World-space box around the collider.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }

        /// <summary>The oriented box used for overlaps: centre, rotation and half size.</summary>
        internal virtual void Box(out Vector3 center, out Quaternion rotation, out Vector3 half)
        {
            // Mesh and terrain colliders fall back to this, so overlaps treat them as their
            // world-space axis-aligned box, unlike Unity, which tests the collider's real shape.
            Bounds b = bounds;
            center = b.center;
            rotation = Quaternion.identity;
            half = b.extents;
        }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            Box(out Vector3 c, out Quaternion q, out Vector3 h);
            Vector3 l = Quaternion.Inverse(q) * (p - c);
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return c + q * l;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void Box(out Vector3 c, out Quaternion rotation, out Vector3 half)
        {
            c = transform.TransformPoint(center);
            rotation = transform.rotation;
            Vector3 s = transform.lossyScale;
            half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
        }

        public override Bounds bounds
        {
            get
            {
                Box(out Vector3 c, out Quaternion q, out Vector3 h);
                return Mesh.BoundsOfCorners(new Bounds(Vector3.zero, h * 2), p => c + q * p);
            }
        }

        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Box(out Vector3 c, out Quaternion q, out Vector3 h);
            Quaternion inv = Quaternion.Inverse(q);
            Ray local = new Ray(inv * (ray.origin - c), inv * ray.direction);
            if (!new Bounds(Vector3.zero, h * 2).IntersectRay(local, out float d) || d < 0 || d > maxDistance) return false;
            Vector3 p = local.GetPoint(d);
            Vector3 n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Abs(Math.Abs(p[i]) - h[i]);
                if (gap < best) { best = gap; n = Vector3.zero; n[i] = Mathf.Sign(p[i]); }
            }
            hit = new RaycastHit { point = ray.GetPoint(d), normal = q * n, distance = d, hitCollider = this };
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Kept but never read, so raycasts always test the triangles and overlaps use the world
        /// bounds box, unlike Unity, where a convex mesh collider acts as its convex hull.
        /// </summary>
        public bool convex;

        public override Bounds bounds
        {
            get
            {
                if (sharedMesh == null || sharedMesh.vertexList.Length == 0) return new Bounds(transform.position, Vector3.zero);
                return Mesh.BoundsOf(Array.ConvertAll(sharedMesh.vertexList, transform.TransformPoint));
            }
        }

        /// <summary>Hits the nearest triangle, from either side.</summary>
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertexList;
            int[] t = sharedMesh.triangleList;
            float best = float.MaxValue;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = transform.TransformPoint(v[t[i]]), b = transform.TransformPoint(v[t[i + 1]]), c = transform.TransformPoint(v[t[i + 2]]);
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-9f) continue;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 qv = Vector3.Cross(s, e1);
                float w = Vector3.Dot(ray.direction, qv) / det;
                if (w < 0 || u + w > 1) continue;
                float d = Vector3.Dot(e2, qv) / det;
                if (d < 0 || d > maxDistance || d >= best) continue;
                best = d;
                Vector3 n = Vector3.Cross(e1, e2).normalized;
                // Back faces are hit too, with the normal turned to face the ray, unlike Unity,
                // whose raycasts by default pass through the back faces of a mesh collider.
                if (Vector3.Dot(n, ray.direction) > 0) n = -n;
                hit = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, hitCollider = this };
            }
            return best < float.MaxValue;
        }
    }

    public class TerrainCollider : Collider
    {
        Terrain Land { get { return GetComponent<Terrain>(); } }

        public override Bounds bounds
        {
            get
            {
                Terrain t = Land;
                Vector3 p = transform.position;
                if (t == null || t.terrainData == null) return new Bounds(p, Vector3.zero);
                Vector3 s = t.terrainData.size;
                Bounds b = new Bounds();
                b.SetMinMax(p, p + new Vector3(s.x, t.terrainData.MaxHeight() * s.y, s.z));
                return b;
            }
        }

        /// <summary>Walks the ray in short steps until it goes under the surface, then halves the step.</summary>
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Terrain t = Land;
            if (t == null || t.terrainData == null) return false;
            Bounds b = bounds;
            b.Expand(new Vector3(0, 0.02f, 0));
            if (!b.IntersectRay(ray, out float enter)) return false;
            float start = Math.Max(0, enter), end = Math.Min(maxDistance, start + b.size.magnitude);
            Vector3 s = t.terrainData.size;
            float step = Math.Max(0.05f, Math.Min(s.x, s.z) / Math.Max(1, t.terrainData.heightmapWidth - 1) / 2);
            Func<float, float> above = d =>
            {
                Vector3 p = ray.GetPoint(d);
                return p.y - (t.SampleHeight(p) + transform.position.y);
            };
            float prev = start;
            if (above(prev) < 0) return false;
            for (float d = start + step; prev < end; d += step)
            {
                d = Math.Min(d, end);
                if (above(d) <= 0)
                {
                    float lo = prev, hi = d;
                    for (int i = 0; i < 20; i++)
                    {
                        float mid = (lo + hi) / 2;
                        if (above(mid) > 0) lo = mid; else hi = mid;
                    }
                    // The normal is always straight up, unlike Unity, which gives the terrain's
                    // surface normal at the hit point.
                    hit = new RaycastHit { point = ray.GetPoint(hi), normal = Vector3.up, distance = hi, hitCollider = this };
                    return true;
                }
                prev = d;
            }
            return false;
        }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return hitCollider; } }
        public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
    }

    public struct ContactPoint
    {
        internal Vector3 contactPoint;
        internal Vector3 contactNormal;
        internal Collider other;

        public Vector3 point { get { return contactPoint; } }

        /// <summary>Points from the other collider towards the body that gets the message.</summary>
        public Vector3 normal { get { return contactNormal; } }

        public Collider otherCollider { get { return other; } }
    }

    public class Collision
    {
        internal ContactPoint[] contactPoints;

        public ContactPoint[] contacts { get { return contactPoints; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy || ((1 << g.layer) & layerMask) == 0) continue;
                foreach (Component c in g.components)
                    if (c is Collider col && !col.destroyed) yield return col;
            }
        }

        /// <summary>Every collider on the ray, in no particular order.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
                if (c.Raycast(ray, distance, out RaycastHit h)) hits.Add(h);
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return RaycastAll(new Ray(origin, direction), distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
        {
            return RaycastAll(new Ray(origin, direction), float.PositiveInfinity, DefaultRaycastLayers);
        }

        internal static bool Nearest(Ray ray, float distance, int layerMask, ref RaycastHit best)
        {
            bool any = false;
            foreach (RaycastHit h in RaycastAll(ray, distance, layerMask))
            {
                if (any && h.distance >= best.distance) continue;
                best = h;
                any = true;
            }
            return any;
        }

        /// <summary>The colliders with a point within radius of the position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Colliders(layerMask))
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            return found.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, DefaultRaycastLayers);
        }

        /// <summary>One fixed step: move the bodies, then report the overlaps that began.</summary>
        internal static void Simulate(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject g in Engine.SceneObjects())
            {
                Rigidbody r = g.activeInHierarchy ? g.GetComponent<Rigidbody>() : null;
                if (r == null) continue;
                bodies.Add(r);
                // Only velocity and angular velocity move a body, unlike Unity, which also applies
                // gravity, drag, mass and contact push-back, so here bodies pass through what they
                // touch.
                r.transform.position += r.velocity * dt;
                float w = r.angularVelocity.magnitude;
                if (w > 0) r.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, r.angularVelocity) * r.transform.rotation;
            }
            List<Collider> all = new List<Collider>(Colliders(-1));
            foreach (Rigidbody r in bodies)
            {
                if (r.destroyed) continue;
                foreach (Collider own in r.GetComponents<Collider>())
                {
                    foreach (Collider other in all)
                    {
                        // Triggers are skipped, so no message is sent for them, unlike Unity,
                        // which sends OnTriggerEnter when a trigger begins to overlap.
                        if (other.destroyed || other.gameObject == r.gameObject || own.isTrigger || other.isTrigger) continue;
                        bool overlap = Overlap(own, other, out Vector3 normal, out Vector3 point);
                        if (!overlap)
                        {
                            // An ended overlap only lets the pair report again later, unlike
                            // Unity, which also sends OnCollisionStay while touching and
                            // OnCollisionExit on separation.
                            r.touching.Remove(other);
                            continue;
                        }
                        if (!r.touching.Add(other)) continue;
                        Send(r.gameObject, point, normal, other);
                        Send(other.gameObject, point, -normal, own);
                    }
                }
            }
        }

        static void Send(GameObject g, Vector3 point, Vector3 normal, Collider other)
        {
            Collision c = new Collision { contactPoints = new[] { new ContactPoint { contactPoint = point, contactNormal = normal, other = other } } };
            Engine.SendMessageQuiet(g, "OnCollisionEnter", c);
        }

        /// <summary>Separating axes of two oriented boxes; the normal is the axis of least overlap, towards a.</summary>
        static bool Overlap(Collider a, Collider b, out Vector3 normal, out Vector3 point)
        {
            normal = Vector3.up;
            point = Vector3.zero;
            a.Box(out Vector3 ca, out Quaternion qa, out Vector3 ha);
            b.Box(out Vector3 cb, out Quaternion qb, out Vector3 hb);
            Vector3[] ax = { qa * Vector3.right, qa * Vector3.up, qa * Vector3.forward };
            Vector3[] bx = { qb * Vector3.right, qb * Vector3.up, qb * Vector3.forward };
            List<Vector3> axes = new List<Vector3>(ax);
            axes.AddRange(bx);
            foreach (Vector3 u in ax)
                foreach (Vector3 v in bx)
                {
                    Vector3 c = Vector3.Cross(u, v);
                    if (c.sqrMagnitude > 1e-6f) axes.Add(c.normalized);
                }
            Vector3 d = ca - cb;
            float least = float.MaxValue;
            for (int i = 0; i < axes.Count; i++)
            {
                Vector3 n = axes[i];
                float ra = 0, rb = 0;
                for (int k = 0; k < 3; k++)
                {
                    ra += ha[k] * Math.Abs(Vector3.Dot(ax[k], n));
                    rb += hb[k] * Math.Abs(Vector3.Dot(bx[k], n));
                }
                float gap = ra + rb - Math.Abs(Vector3.Dot(d, n));
                if (gap <= 0) return false;
                if (i < 6 && gap < least)
                {
                    least = gap;
                    normal = Vector3.Dot(d, n) >= 0 ? n : -n;
                }
            }
            point = b.ClosestPoint(ca);
            return true;
        }
    }
}
