// Stand-in for the Unity engine (not Unity's code): a plain physics. Each Collider is the box of its
// transform (position and scale, times its size); rays and spheres test those boxes; every overlapping
// pair where one side has a Rigidbody gets OnTriggerEnter / Stay / Exit; a Rigidbody moves by its velocity,
// and falls unless it is kinematic.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal Vector3 size = Vector3.one;
        /// <summary>
        /// Every collider here is an axis-aligned box built from the transform's position and lossy
        /// scale, and rotation is ignored. Unity's colliders keep their own shape (sphere, capsule,
        /// mesh) and turn with the transform.
        /// </summary>
        internal Bounds Box
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        internal bool Live => !destroyed && gameObject.activeInHierarchy;
        internal Rigidbody Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponentNoAdd(typeof(Rigidbody)) is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic;
        /// <summary>
        /// The push goes straight into velocity with a fixed 0.02 factor and does not use mass.
        /// Unity applies a force that is divided by the body's mass.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            if (dist < 1e-3f) d = new Vector3(0, 1, 0); else d = d / dist;
            float falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            velocity = velocity + d * (explosionForce * falloff * 0.02f);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out var l))
            {
                // This stub gives an unknown name a new layer number from 8 upward, while Unity
                // returns -1 for any layer name not defined in the project.
                l = 8 + layers.Count - 5;
                if (l > 31) return -1;
                layers[layerName] = l;
            }
            return l;
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class Physics
    {
        const int DefaultLayers = ~(1 << 2);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> All() =>
            Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy)
                  .SelectMany(o => o.components.OfType<Collider>()).Where(c => !c.destroyed).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultLayers);

        static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction.Normalize();
            float best = maxDistance;
            bool hit = false;
            foreach (var c in All())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (RayBox(origin, direction, c.Box, out float t) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + direction * t };
                    hit = true;
                }
            }
            return hit;
        }

        /// <summary>
        /// In this stub a ray whose origin lies inside the box hits it at distance 0. Unity's
        /// raycasts do not report colliders that contain the ray's origin.
        /// </summary>
        internal static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float t)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) { t = 0; return false; }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { t = 0; return false; }
            }
            t = tmin;
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, DefaultLayers);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            All().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && SphereBox(position, radius, c.Box)).ToArray();

        static bool SphereBox(Vector3 p, float r, Bounds b)
        {
            Vector3 min = b.min, max = b.max;
            float dx = Math.Max(min.x - p.x, Math.Max(0, p.x - max.x));
            float dy = Math.Max(min.y - p.y, Math.Max(0, p.y - max.y));
            float dz = Math.Max(min.z - p.z, Math.Max(0, p.z - max.z));
            return dx * dx + dy * dy + dz * dz <= r * r;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        // one physics step a frame: bodies move, then the trigger messages go out
        internal static void Step()
        {
            // Unlike Unity, bodies here pass through each other with no collision response and no
            // OnCollision messages. Every overlapping pair gets trigger messages whether or not
            // either collider is a trigger.
            var all = All().ToList();
            foreach (var rb in all.Select(c => c.Body).Where(b => b != null && !b.isKinematic).Distinct())
            {
                rb.velocity = rb.velocity + new Vector3(0, -9.81f, 0) * Time.deltaTime;
                rb.transform.position = rb.transform.position + rb.velocity * Time.deltaTime;
            }
            var boxes = all.ToDictionary(c => c, c => c.Box);
            var bodyOf = all.ToDictionary(c => c, c => c.Body);
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in all)
            {
                if (bodyOf[a] == null) continue;
                foreach (var b in all)
                {
                    if (ReferenceEquals(a, b) || bodyOf[a] == bodyOf[b]) continue;
                    if (bodyOf[b] != null && b.GetInstanceID() < a.GetInstanceID()) continue;
                    if (Overlap(boxes[a], boxes[b])) now.Add((a, b));
                }
            }
            foreach (var pair in now)
                Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.ToList())
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live) Send(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            if (!self.Live || !other.Live) return;
            var targets = new List<GameObject> { self.gameObject };
            var body = self.Body;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && Engine.Has(mb, message))
                        Engine.Invoke(mb, message, other, true);
        }
    }
}
