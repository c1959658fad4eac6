// Stand-in for the Unity engine: plain physics with spheres and axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicMaterial
    {
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Vector3 center;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool live => enabled && !destroyed && gameObject.activeInHierarchy && gameObject.scene.IsValid();
        internal abstract Shape shape { get; }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Shape shape
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Shape { center = transform.TransformPoint(center), radius = radius * scale, sphere = true };
            }
        }
    }

    /// <summary>Kept axis-aligned: the object's rotation does not turn the box.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Shape shape
        {
            get
            {
                Vector3 h = Vector3.Scale(size, transform.lossyScale) / 2;
                return new Shape { center = transform.TransformPoint(center), half = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)) };
            }
        }
    }

    internal struct Shape
    {
        public Vector3 center, half;
        public float radius;
        public bool sphere;

        /// <summary>Gap between two shapes (negative when they overlap) and the normal that pushes a out of b.</summary>
        public static float Separation(Shape a, Shape b, out Vector3 normal)
        {
            Vector3 d = a.center - b.center;
            if (a.sphere && b.sphere)
            {
                normal = d.magnitude > 1e-5f ? d.normalized : Vector3.up;
                return d.magnitude - a.radius - b.radius;
            }
            if (a.sphere != b.sphere)
            {
                Shape s = a.sphere ? a : b, box = a.sphere ? b : a;
                Vector3 p = s.center - box.center;
                Vector3 q = new Vector3(Mathf.Clamp(p.x, -box.half.x, box.half.x), Mathf.Clamp(p.y, -box.half.y, box.half.y), Mathf.Clamp(p.z, -box.half.z, box.half.z));
                float gap;
                if (p != q)
                {
                    normal = (p - q).normalized;
                    gap = (p - q).magnitude - s.radius;
                }
                else
                {
                    gap = -Inside(p, box.half, out normal) - s.radius;
                }
                if (!a.sphere) normal = -normal;
                return gap;
            }
            float best = float.MinValue;
            normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
                float gapOnAxis = Math.Abs(Vector3.Dot(d, axis)) - Vector3.Dot(a.half + b.half, axis);
                if (gapOnAxis > best)
                {
                    best = gapOnAxis;
                    normal = Vector3.Dot(d, axis) < 0 ? -axis : axis;
                }
            }
            return best;
        }

        // Depth of a point inside a box and the face it is nearest to.
        static float Inside(Vector3 p, Vector3 half, out Vector3 normal)
        {
            float dx = half.x - Math.Abs(p.x), dy = half.y - Math.Abs(p.y), dz = half.z - Math.Abs(p.z);
            if (dy <= dx && dy <= dz) { normal = p.y < 0 ? -Vector3.up : Vector3.up; return dy; }
            if (dx <= dz) { normal = p.x < 0 ? -Vector3.right : Vector3.right; return dx; }
            normal = p.z < 0 ? -Vector3.forward : Vector3.forward;
            return dz;
        }

        /// <summary>Distance along a ray at which a sphere of this radius first touches the shape, or -1.</summary>
        public float Sweep(Vector3 origin, Vector3 direction, float sweepRadius)
        {
            if (sphere)
            {
                Vector3 m = origin - center;
                float r = radius + sweepRadius, b = Vector3.Dot(m, direction), c = Vector3.Dot(m, m) - r * r;
                float disc = b * b - c;
                return disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
            }
            // The box grows by the radius along each axis, so near edges and corners a hit comes
            // sooner than in Unity's sphere cast, which has rounded corners.
            Vector3 h = half + Vector3.one * sweepRadius;
            float tMin = float.MinValue, tMax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? origin.x - center.x : i == 1 ? origin.y - center.y : origin.z - center.z;
                float dir = i == 0 ? direction.x : i == 1 ? direction.y : direction.z;
                float e = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Math.Abs(dir) < 1e-7f)
                {
                    if (Math.Abs(o) > e) return -1;
                    continue;
                }
                float t1 = (-e - o) / dir, t2 = (e - o) / dir;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            return tMin <= tMax ? tMin : -1;
        }
    }

    public struct RaycastHit
    {
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        Vector3? moveTo;
        /// <summary>
        /// Every contact uses this one friction value here and the colliders' material is never
        /// read, while Unity takes friction from the two colliders' physic materials.
        /// </summary>
        const float friction = 0.6f;

        /// <summary>A force over one fixed step.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
        }

        /// <summary>The push falls off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            if (d.magnitude <= explosionRadius)
                AddForce(d.normalized * explosionForce * (1 - d.magnitude / explosionRadius));
        }

        public void MovePosition(Vector3 position) => moveTo = position;

        /// <summary>bodies[i] is the Rigidbody colliders[i] is attached to.</summary>
        internal void Step(float dt, List<Collider> colliders, List<Rigidbody> bodies)
        {
            if (moveTo.HasValue) transform.position = moveTo.Value;
            moveTo = null;
            if (isKinematic) return;
            velocity += Physics.gravity * dt;
            transform.position += velocity * dt;

            // Solid colliders of this body are pushed out of every other solid collider.
            for (int i = 0; i < colliders.Count; i++)
                if (!colliders[i].isTrigger && bodies[i] == this)
                    for (int j = 0; j < colliders.Count; j++)
                        if (!colliders[j].isTrigger && bodies[j] != this)
                        {
                            float gap = Shape.Separation(colliders[i].shape, colliders[j].shape, out Vector3 n);
                            if (gap >= 0) continue;
                            // Each moving body pushes itself the whole depth out of the other
                            // collider, whatever the masses; Unity shares the push between two
                            // bodies by their masses.
                            transform.position += n * -gap;
                            // The speed into the other collider goes, and friction takes from the sliding speed.
                            float into = Vector3.Dot(velocity, n);
                            if (into >= 0) continue;
                            velocity -= n * into;
                            Vector3 slide = velocity - Vector3.Project(velocity, n);
                            velocity -= slide.magnitude > -into * friction ? slide.normalized * -into * friction : slide;
                        }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float contactOffset = 0.01f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int layerMask = ~0)
        {
            var list = new List<Collider>();
            foreach (var go in Engine.objects)
                if ((layerMask & (1 << go.layer)) != 0)
                    foreach (var c in go.components)
                        if (c is Collider col && col.live) list.Add(col);
            return list;
        }

        /// <summary>Colliders that already overlap the sphere at its start are not hit.</summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            var start = new Shape { center = ray.origin, radius = radius, sphere = true };
            foreach (var c in Colliders(layerMask))
            {
                Shape s = c.shape;
                if (Shape.Separation(start, s, out _) < 0) continue;
                float t = s.Sweep(ray.origin, ray.direction, radius);
                if (t >= 0 && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { distance = t, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
            => SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            var start = new Shape { center = ray.origin, sphere = true };
            foreach (var c in Colliders(DefaultRaycastLayers))
            {
                Shape s = c.shape;
                float t = s.Sweep(ray.origin, ray.direction, 0);
                if (t >= 0 && t <= maxDistance && Shape.Separation(start, s, out _) >= 0)
                    hits.Add(new RaycastHit { distance = t, collider = c });
            }
            return hits.ToArray();
        }

        /// <summary>
        /// Colliders on the Ignore Raycast layer are left out here, while Unity's OverlapSphere
        /// without a mask checks all layers.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var sphere = new Shape { center = position, radius = radius, sphere = true };
            return Colliders(DefaultRaycastLayers).FindAll(c => Shape.Separation(sphere, c.shape, out _) < 0).ToArray();
        }

        /// <summary>Moves the bodies, then sends enter and exit messages for pairs that start or stop touching.</summary>
        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var bodies = colliders.ConvertAll(c => c.attachedRigidbody);
            foreach (var go in Engine.objects.ToArray())
                if (go.activeInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody rb) rb.Step(dt, colliders, bodies);

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // A pair is skipped only when neither side has a Rigidbody or both have the
                    // same one. Kinematic bodies count as bodies, so two kinematic bodies, or one
                    // kinematic body and a static collider, get OnCollisionEnter here; Unity sends
                    // collision messages only when a non-kinematic Rigidbody takes part.
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j]) continue;
                    if (Shape.Separation(a.shape, b.shape, out _) <= contactOffset) now.Add((a, b));
                }
            foreach (var (a, b) in now)
                if (!touching.Contains((a, b)))
                {
                    bool trigger = a.isTrigger || b.isTrigger;
                    Message(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter");
                }
            // When a pair parts, only OnTriggerExit is sent here. Unity also sends
            // OnCollisionExit, along with Stay messages on each step while a pair keeps touching.
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && a.live && b.live && (a.isTrigger || b.isTrigger))
                    Message(a, b, "OnTriggerExit");
            touching = now;
        }

        static void Message(Collider a, Collider b, string message)
        {
            bool trigger = message != "OnCollisionEnter";
            foreach (var c in a.gameObject.components.ToArray())
                Engine.Send(c, message, trigger ? (object)b : new Collision { collider = b });
            foreach (var c in b.gameObject.components.ToArray())
                Engine.Send(c, message, trigger ? (object)a : new Collision { collider = a });
        }
    }
}
