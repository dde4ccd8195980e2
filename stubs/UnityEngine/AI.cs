// Stand-in for Unity's navigation (not Unity's code): there is no baked mesh; an agent walks straight
// toward its destination at its speed, and a path is its start and end corners. The ground is walkable
// everywhere but in the boxes that a map marks with an area (NavMeshModifierVolume): a path that would
// cross one whose area is not in the agent's areaMask is partial, ending where it meets the box.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.AI.Navigation;

namespace Unity.AI.Navigation
{
    // a box of a map's navigation data marked with an area, as the baked mesh holds it
    public class NavMeshModifierVolume : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Vector3 size = UnityEngine.Vector3.one;
        public int area;
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public NavMeshPath() { }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public static class NavMesh
    {
        // the areas of the project's navigation settings: the built-in three, then the walls
        static readonly string[] areas = { "Walkable", "Not Walkable", "Jump", "wall0", "wall1", "wall2", "wall3", "wall4", "wall5" };
        public static int GetAreaFromName(string areaName)
        {
            for (int i = 0; i < areas.Length; i++)
                if (string.Equals(areas[i], areaName, System.StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        NavMeshPath _path;
        Vector3? target;
        public float speed { get; set; } = 3.5f;
        public int areaMask { get; set; } = -1;
        public bool isStopped { get; set; }
        public bool hasPath => target.HasValue;
        public NavMeshPath path { get => _path ??= new NavMeshPath(); set => SetPath(value); }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            Vector3 from = transform.position, to = targetPosition;
            path.status = NavMeshPathStatus.PathComplete;
            var marked = Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<NavMeshModifierVolume>());
            foreach (var v in marked.Where(v => (areaMask & (1 << v.area)) == 0).ToList())
                if (Meets(from, to, v, out float t))
                {
                    // it stops just short of the box
                    float length = Vector3.Distance(from, to);
                    to = from + (to - from) * (Math.Max(0f, t * length - 0.05f) / length);
                    path.status = NavMeshPathStatus.PathPartial;
                }
            path.corners = new[] { from, to };
            return true;
        }

        // where (0..1) the ground line from-to enters the box, seen from above; not from inside it
        static bool Meets(Vector3 from, Vector3 to, NavMeshModifierVolume v, out float t)
        {
            var box = new Bounds(v.transform.position, v.size);
            Vector3 o = new Vector3(from.x, box.center.y, from.z), d = new Vector3(to.x - from.x, 0, to.z - from.z);
            bool inside = o.x > box.min.x && o.x < box.max.x && o.z > box.min.z && o.z < box.max.z;
            float length = d.magnitude;
            d.Normalize();
            bool hit = Physics.RayBox(o, d, box, out t) && !inside && t <= length;
            t = length > 0 ? t / length : 0;
            return hit;
        }
        public bool SetDestination(Vector3 target)
        {
            var p = new NavMeshPath();
            CalculatePath(target, p);
            return SetPath(p);
        }
        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.corners.Length == 0) return false;
            _path = path;
            target = path.corners[path.corners.Length - 1];
            return true;
        }
        public void ResetPath() { target = null; _path = null; }

        internal static void StepAll()
        {
            foreach (var o in Engine.objects.ToArray())
            {
                if (o.destroyed || !o.activeInHierarchy) continue;
                foreach (var c in o.components.OfType<NavMeshAgent>().ToArray())
                {
                    if (!c.enabled || c.isStopped || !c.target.HasValue) continue;
                    var pos = c.transform.position;
                    var goal = new Vector3(c.target.Value.x, pos.y, c.target.Value.z);
                    c.transform.position = Vector3.MoveTowards(pos, goal, c.speed * Time.deltaTime);
                    if (Vector3.Distance(c.transform.position, goal) < 1e-3f) c.target = null;
                }
            }
        }
    }
}
