// Stand-in for Unity's physics engine (Physics, Rigidbody, Collider, Collision): not a rebuild,
// just enough for the throws. Bodies are spheres that fall, bounce off solid boxes, roll to a
// stop and cross trigger boxes; bodies don't collide with one another.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool autoSimulation = true;

        const float bounciness = 0.7f, restSpeed = 1.2f, rollingDeceleration = 2.5f, contactSlop = 0.01f;

        public static void Simulate(float dt)
        {
            var colliders = Live(BoxCollider.all);
            foreach (var body in Live(Rigidbody.all))
            {
                body.velocity += (gravity + body.force / body.mass) * dt;
                body.force = Vector3.zero;
                var t = body.transform;
                t.position += body.velocity * dt;
                float r = body.radius;

                var touching = new HashSet<Collider>();
                var inside = new HashSet<Collider>();
                foreach (var box in colliders)
                {
                    var c = t.position;
                    var closest = box.ClosestPoint(c);
                    var d = c - closest;
                    float dist = d.magnitude;
                    if (box.isTrigger)
                    {
                        if (dist < r) inside.Add(box);
                        continue;
                    }
                    if (dist >= r + contactSlop) continue;
                    var normal = dist > 1e-6f ? d / dist : box.PushOutNormal(c);
                    if (dist < r) t.position += normal * (r - dist);
                    float vn = Vector3.Dot(body.velocity, normal);
                    var tangent = body.velocity - normal * vn;
                    if (vn < 0)
                    {
                        vn = -vn < restSpeed ? 0 : -vn * bounciness;
                    }
                    float speed = tangent.magnitude;
                    if (normal.y > 0.5f && speed > 0)
                    {
                        tangent = tangent * (Math.Max(0, speed - rollingDeceleration * dt) / speed);
                    }
                    body.velocity = tangent + normal * vn;
                    body.angularVelocity = Vector3.Cross(normal, tangent) / r;
                    touching.Add(box);
                    if (!body.touching.Contains(box))
                        Engine.SendToObject(body.gameObject, "OnCollisionEnter", new Collision(box, closest, normal));
                }
                body.touching = touching;

                foreach (var box in inside.Where(b => !body.inside.Contains(b)).ToArray())
                    Engine.SendToObject(body.gameObject, "OnTriggerEnter", box);
                foreach (var box in body.inside.Where(b => !inside.Contains(b)).ToArray())
                    Engine.SendToObject(body.gameObject, "OnTriggerExit", box);
                body.inside = inside;
            }
        }

        static List<T> Live<T>(List<T> all) where T : Component =>
            all.Where(c => c.gameObject.inScene && !c.gameObject.destroyed && c.gameObject.activeInHierarchy).ToList();
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        public Rigidbody() { all.Add(this); }

        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        internal Vector3 force;
        internal HashSet<Collider> touching = new HashSet<Collider>(), inside = new HashSet<Collider>();

        internal float radius
        {
            get
            {
                var s = GetComponent<SphereCollider>();
                return (s != null ? s.radius : 0.5f) * transform.lossyScale.x;
            }
        }

        /// <summary>As Unity's default force mode: the next step adds force / mass × step to the velocity.</summary>
        public void AddForce(Vector3 force) => this.force += force;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    /// <summary>A box from its object's position and scale, axis-aligned.</summary>
    public class BoxCollider : Collider
    {
        internal static readonly List<BoxCollider> all = new List<BoxCollider>();
        public BoxCollider() { all.Add(this); }

        Vector3 Half => transform.lossyScale * 0.5f;

        internal Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = transform.position, h = Half;
            return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
        }

        internal Vector3 PushOutNormal(Vector3 p)
        {
            Vector3 d = p - transform.position, h = Half;
            float ax = h.x - Math.Abs(d.x), ay = h.y - Math.Abs(d.y), az = h.z - Math.Abs(d.z);
            if (ay <= ax && ay <= az) return new Vector3(0, Math.Sign(d.y) >= 0 ? 1 : -1, 0);
            if (ax <= az) return new Vector3(Math.Sign(d.x) >= 0 ? 1 : -1, 0, 0);
            return new Vector3(0, 0, Math.Sign(d.z) >= 0 ? 1 : -1);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        readonly ContactPoint contact;
        public Transform transform { get; }

        internal Collision(Collider collider, Vector3 point, Vector3 normal)
        {
            transform = collider.transform;
            contact = new ContactPoint { point = point, normal = normal };
        }

        public ContactPoint GetContact(int index) => contact;
    }
}
