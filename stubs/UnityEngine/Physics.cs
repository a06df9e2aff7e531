// Stand-in for the game engine: plain physics. Bodies move by their velocity; a sphere rests on or is
// pushed out of an axis-aligned box; two touching spheres are separated with a bounce along the line
// between them and both sides hear of it. Ray casts hit the nearest box or sphere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Acceleration, VelocityChange }

    public enum QueryTriggerInteraction { Ignore }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;

        public void AddForce(Vector3 force, ForceMode mode)
            => velocity += mode == ForceMode.Acceleration ? force * Time.deltaTime : force;

        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public sealed class SphereCollider : Component
    {
        public float radius = 0.5f;

        internal Vector3 Center => transform.position;
        internal float Radius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Max(Mathf.Abs(transform.lossyScale.y), Mathf.Abs(transform.lossyScale.z)));
    }

    public sealed class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;

        internal Vector3 Min => transform.position - Half;
        internal Vector3 Max => transform.position + Half;
        Vector3 Half => Vector3.Scale(size, transform.lossyScale) / 2;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public sealed class Collision
    {
        public GameObject gameObject;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        public const int AllLayers = ~0;
        const float gravity = 9.81f;
        static HashSet<(Rigidbody, Rigidbody)> touching = new HashSet<(Rigidbody, Rigidbody)>();

        internal static void Step(float dt)
        {
            var bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (var body in bodies)
            {
                body.velocity.y -= gravity * dt;
                body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
                body.transform.position += body.velocity * dt;
            }
            var boxes = Object.FindObjectsOfType<BoxCollider>();
            var spheres = bodies.SelectMany(b => b.gameObject.GetComponentsInChildren<SphereCollider>().Select(s => (body: b, sphere: s))).ToArray();
            foreach (var (body, sphere) in spheres)
                foreach (var box in boxes)
                    PushOut(body, sphere, box);

            var now = new HashSet<(Rigidbody, Rigidbody)>();
            var contacts = new List<(Rigidbody, Rigidbody, Vector3, Vector3)>();
            for (var i = 0; i < spheres.Length; i++)
                for (var j = i + 1; j < spheres.Length; j++)
                {
                    var (a, sa) = spheres[i];
                    var (b, sb) = spheres[j];
                    var delta = sa.Center - sb.Center;
                    var overlap = sa.Radius + sb.Radius - delta.magnitude;
                    if (a == b || overlap <= 0 || delta.sqrMagnitude < 1e-10f)
                        continue;
                    var n = delta.normalized;
                    a.transform.position += n * (overlap / 2);
                    b.transform.position -= n * (overlap / 2);
                    var approach = Vector3.Dot(a.velocity - b.velocity, n);
                    if (approach < 0)
                    {
                        a.velocity -= n * approach;
                        b.velocity += n * approach;
                    }
                    now.Add((a, b));
                    contacts.Add((a, b, sb.Center + n * sb.Radius, n));
                }
            var before = touching;
            touching = now;
            foreach (var (a, b, point, n) in contacts)
            {
                var method = before.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter";
                Report(a, b, point, n, method);
                Report(b, a, point, -n, method);
            }
        }

        static void PushOut(Rigidbody body, SphereCollider sphere, BoxCollider box)
        {
            var c = sphere.Center;
            var r = sphere.Radius;
            Vector3 min = box.Min, max = box.Max;
            var closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            var delta = c - closest;
            var dist = delta.magnitude;
            if (dist >= r)
                return;
            var n = dist > 1e-5f ? delta / dist : Vector3.up;
            var push = dist > 1e-5f ? r - dist : max.y - c.y + r;
            body.transform.position += n * push;
            var into = Vector3.Dot(body.velocity, n);
            if (into < 0)
                body.velocity -= n * into;
        }

        // Tells the behaviours on body's object that it touches other; normal points from other to body.
        static void Report(Rigidbody body, Rigidbody other, Vector3 point, Vector3 normal, string method)
        {
            if (!body || !other)
                return;
            var collision = new Collision
            {
                gameObject = other.gameObject,
                rigidbody = other,
                contacts = new[] { new ContactPoint { point = point, normal = normal } },
            };
            foreach (var b in body.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.Live)
                    b.Call(method, collision);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var d = direction.normalized;
            var nearest = maxDistance;
            var hit = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                float enter = 0, exit = nearest;
                Vector3 min = box.Min, max = box.Max;
                var inside = true;
                for (var axis = 0; axis < 3 && inside; axis++)
                {
                    float o = Axis(origin, axis), dir = Axis(d, axis), lo = Axis(min, axis), hi = Axis(max, axis);
                    if (Mathf.Abs(dir) < 1e-8f)
                        inside = o >= lo && o <= hi;
                    else
                    {
                        float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
                        enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                        exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                        inside = enter <= exit;
                    }
                }
                if (inside && enter < nearest)
                    (nearest, hit) = (enter, true);
            }
            foreach (var sphere in Object.FindObjectsOfType<SphereCollider>())
            {
                var oc = origin - sphere.Center;
                var b = Vector3.Dot(oc, d);
                var disc = b * b - oc.sqrMagnitude + sphere.Radius * sphere.Radius;
                var t = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
                if (disc >= 0 && t >= 0 && t < nearest)
                    (nearest, hit) = (t, true);
            }
            hitInfo = new RaycastHit { point = origin + d * nearest };
            return hit;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }
}
