// Stand-in for the Unity engine API: plain physics. Bodies move by their velocity and slow by their drag;
// nothing is solved — contacts come from the host. SphereCast is a flat (x, y) sweep against spheres and boxes.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112,
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            // The position argument is ignored: only velocity changes, by force / mass, times
            // fixedDeltaTime for Force. In Unity, a point away from the centre of mass also adds
            // torque.
            velocity += force / mass * (mode == ForceMode.Impulse ? 1f : Time.fixedDeltaTime);
        }

        internal void Step(float dt)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation) angularVelocity = Vector3.zero;
            transform.position += velocity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        public Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
    }

    public struct Ray
    {
        private Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider?.transform;
        public float distance;
        public Vector3 normal;
        public Vector3 point;
    }

    public static class Physics
    {
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.components.OfType<Rigidbody>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList())
            {
                body.Step(dt);
            }
        }

        /// <summary>
        /// Unity's SphereCast sweeps in 3D against rotated shapes. This one drops z and ignores
        /// collider rotation. It also treats each box as axis-aligned and widened by the radius on
        /// every side, so its corners are square, not rounded.
        /// </summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector2 o = ray.origin;
            Vector2 d = ((Vector2)ray.direction).normalized;
            float best = maxDistance;
            foreach (Collider c in Engine.components.OfType<Collider>())
            {
                if (c.destroyed || !c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 centre = c.transform.position;
                Vector3 scale = c.transform.lossyScale;
                float t;
                Vector2 normal;
                if (c is SphereCollider sphere)
                {
                    float r = sphere.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) + radius;
                    Vector2 oc = o - centre;
                    float b = Vector2.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
                    if (oc.magnitude < r || disc < 0) continue;
                    t = -b - Mathf.Sqrt(disc);
                    normal = (o + d * t - centre).normalized;
                }
                else if (c is BoxCollider box)
                {
                    Vector2 half = new Vector2(Mathf.Abs(box.size.x * scale.x) / 2 + radius, Mathf.Abs(box.size.y * scale.y) / 2 + radius);
                    Vector2 min = centre - half, max = centre + half;
                    if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y) continue;
                    float tx = Entry(o.x, d.x, min.x, max.x, out float txOut), ty = Entry(o.y, d.y, min.y, max.y, out float tyOut);
                    t = Mathf.Max(tx, ty);
                    if (t > Mathf.Min(txOut, tyOut)) continue;
                    normal = tx > ty ? new Vector2(-Math.Sign(d.x), 0) : new Vector2(0, -Math.Sign(d.y));
                }
                else continue;
                if (t < 0 || t > best) continue;
                best = t;
                Vector2 at = o + d * t;
                hitInfo = new RaycastHit { collider = c, distance = t, normal = normal, point = at - normal * radius };
            }
            return hitInfo.collider != null;
        }

        static float Entry(float o, float d, float min, float max, out float exit)
        {
            if (Mathf.Abs(d) < 1e-6f)
            {
                bool inside = o >= min && o <= max;
                exit = inside ? float.MaxValue : float.MinValue;
                return inside ? float.MinValue : float.MaxValue;
            }
            float a = (min - o) / d, b = (max - o) / d;
            exit = Mathf.Max(a, b);
            return Mathf.Min(a, b);
        }
    }
}
