// Stand-in for Unity's navigation (not Unity's code): there is no baked mesh; an agent walks straight
// toward its destination at its speed, and a path is its start and end corners, always complete.
using System.Collections.Generic;
using System.Linq;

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
            path.corners = new[] { transform.position, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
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
