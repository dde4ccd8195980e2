// The stand-in's own control surface (not a Unity API): what the start program uses to play Unity's
// part: set the folders, give the scene table, run frames, press buttons, touch the screen, read back
// the objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Host
    {
        public static float FrameTime = 1f / 30f;

        public static void Configure(string dataPath, string persistentDataPath, Action<string> sceneBuilder,
                                     Func<string, bool> placeholderAllowed, Action<string> log, int seed = 1)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Engine.buildScene = sceneBuilder;
            Engine.placeholderAllowed = placeholderAllowed;
            Engine.log = log;
            UnityEngine.Random.rng = new System.Random(seed);
            PlayerPrefs.Reload();
        }

        public static float PixelsPerUnit { get => Camera.pixelsPerUnit; set => Camera.pixelsPerUnit = value; }
        public static IEnumerable<string> LoadedScenes => Engine.loadedScenes.Select(s => s.name);
        public static int FrameCount => Engine.frameCount;

        public static void LoadScene(string name) => Engine.LoadNow(name, LoadSceneMode.Single, null);
        public static void Frame() => Engine.Frame();

        // an object that a scene holds: it carries any of the engine's components and any child that its callers ask for
        public static GameObject Make(string name, GameObject parent = null, bool active = true)
        {
            var t = Engine.MakePlaceholder(name, parent?.transform);
            if (!active) t.gameObject.SetActive(false);
            return t.gameObject;
        }
        public static void SetSize(GameObject go, Vector3 size)
        {
            foreach (var c in go.components)
            {
                if (c is Collider col) col.size = size;
                if (c is Renderer r) r.localSize = size;
            }
        }

        // every live object named so (or at the path a/b), active or not, first the active ones
        public static GameObject Find(string nameOrPath)
        {
            var parts = nameOrPath.Split('/');
            var matches = Engine.objects.Where(o => !o.destroyed && o.name == parts[0]);
            foreach (var o in matches.OrderBy(o => o.activeInHierarchy ? 0 : 1))
            {
                Transform t = o.transform;
                foreach (var p in parts.Skip(1))
                {
                    t = t.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == p);
                    if (t == null) break;
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // what a button wired to OBJECT.METHOD does when pressed
        public static bool Call(GameObject go, string method, string arg)
        {
            bool any = false;
            // a slider wired to OBJECT.METHOD (On Value Changed): it is moved to ARG, then the method runs
            var slider = go.components.OfType<Slider>().FirstOrDefault(s => !s.destroyed);
            if (slider != null && float.TryParse(arg, out var v)) slider.value = v;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Engine.Has(mb, method))
                {
                    object value = arg;
                    if (arg != null && int.TryParse(arg, out var i)) value = i;
                    Engine.Invoke(mb, method, value, arg != null);
                    any = true;
                }
            return any;
        }

        public static bool IsUI(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.components.Any(c => c is Graphic || c is Canvas)) return true;
            return false;
        }

        public static Vector2 ScreenPoint(GameObject go) =>
            IsUI(go) ? (Vector2)go.transform.position : (Vector2)Camera.main.WorldToScreenPoint(go.transform.position);

        static void SetPointer(Vector2 p, TouchPhase phase, Vector2 delta, bool down, bool held, bool up)
        {
            Input._mousePosition = new Vector3(p.x, p.y, 0);
            Input.mouseDown = down; Input.mouseHeld = held; Input.mouseUp = up;
            Input.touch = new Touch { fingerId = 0, position = p, deltaPosition = delta, phase = phase };
        }
        static void ClearPointer()
        {
            Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
            Input.touch = null;
            EventSystem.pointerTarget = null;
        }

        static PointerEventData EventAt(GameObject target, Vector2 p) =>
            new PointerEventData { button = PointerEventData.InputButton.Left, position = p, pointerCurrentRaycast = new RaycastResult { gameObject = target } };

        // a touch on the screen (and the mouse press that goes with it): down one frame, up the next;
        // a UI object tapped is under the pointer and gets the pointer events
        public static void Tap(Vector2 p, GameObject uiTarget = null)
        {
            EventSystem.pointerTarget = uiTarget;
            SetPointer(p, TouchPhase.Began, Vector2.zero, true, true, false);
            if (uiTarget != null) ExecuteEvents.Execute(uiTarget, EventAt(uiTarget, p), ExecuteEvents.pointerDownHandler);
            Frame();
            SetPointer(p, TouchPhase.Ended, Vector2.zero, false, false, true);
            if (uiTarget != null)
            {
                ExecuteEvents.Execute(uiTarget, EventAt(uiTarget, p), ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute(uiTarget, EventAt(uiTarget, p), ExecuteEvents.pointerClickHandler);
            }
            Frame();
            ClearPointer();
        }

        public static void Tap(GameObject go) => Tap(ScreenPoint(go), IsUI(go) ? go : null);

        // a one-finger drag over a few frames; a UI object under its start gets the drag events
        public static void Drag(Vector2 from, Vector2 to, GameObject uiTarget = null, int steps = 6)
        {
            EventSystem.pointerTarget = uiTarget;
            SetPointer(from, TouchPhase.Began, Vector2.zero, true, true, false);
            Frame();
            Vector2 last = from;
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = from + (to - from) * ((float)i / steps);
                SetPointer(p, TouchPhase.Moved, p - last, false, true, false);
                if (uiTarget != null)
                    ExecuteEvents.Execute(uiTarget, new PointerEventData { position = p, delta = p - last }, ExecuteEvents.dragHandler);
                last = p;
                Frame();
            }
            SetPointer(to, TouchPhase.Ended, Vector2.zero, false, false, true);
            Frame();
            ClearPointer();
        }

        // the tree below an object: name, active, position, Text, Image fill, a renderer's material if it has a name
        public static string Describe(GameObject go, int depth = 0, int maxDepth = 3)
        {
            var sb = new StringBuilder();
            Describe(go, depth, maxDepth, sb);
            return sb.ToString();
        }

        static void Describe(GameObject go, int depth, int maxDepth, StringBuilder sb)
        {
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            if (!go.activeSelf) sb.Append(" [inactive]");
            var p = go.transform.position;
            sb.Append($" pos=({p.x:0.##}, {p.y:0.##}, {p.z:0.##})");
            foreach (var c in go.components)
            {
                if (c.destroyed) continue;
                if (c is Text t && t.text.Length > 0) sb.Append($" text=\"{t.text.Replace("\n", "\\n")}\"");
                if (c is Image im && im.fillAmount != 1f) sb.Append($" fill={im.fillAmount:0.###}");
                if (c is Slider sl) sb.Append($" slider={sl.value:0.##}/{sl.maxValue:0.##}");
                if (c is InputField inf) sb.Append($" input=\"{inf.text}\"");
                if (c is TextMesh tm && tm.text.Length > 0) sb.Append($" textmesh=\"{tm.text}\"");
                if (c is Renderer rd && rd.sharedMaterial.name.Replace(" (Instance)", "") is var mat && mat.Length > 0) sb.Append($" material={mat}");
                if (c is MonoBehaviour && !(c is EventSystem)) sb.Append(" <" + c.GetType().Name + (((Behaviour)c).enabled ? "" : " disabled") + ">");
            }
            sb.Append('\n');
            if (depth >= maxDepth)
            {
                if (go.transform.childCount > 0) sb.Append(new string(' ', depth * 2 + 2)).Append($"... {go.transform.childCount} children\n");
                return;
            }
            foreach (var child in go.transform.children.ToArray())
                if (!child.destroyed) Describe(child.gameObject, depth + 1, maxDepth, sb);
        }

        public static IEnumerable<GameObject> Roots() =>
            Engine.objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();
    }
}
