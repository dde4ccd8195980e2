// Stand-in for the Unity engine (not Unity's code): the player loop that Unity runs around the scripts:
// frames on a fixed clock, Start/Update/LateUpdate, coroutines, SendMessage, Find with placeholders for
// the objects that a scene would have held, Destroy at the end of the frame (OnDestroy), scene loads through the
// start program's scene table. The start program drives it through UnityStandIn.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneRecord
    {
        public readonly string name;
        public SceneRecord(string name) { this.name = name; }
    }

    internal static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        public static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        public static readonly SceneRecord dontDestroyScene = new SceneRecord("DontDestroyOnLoad");
        public static SceneRecord activeScene = new SceneRecord("");
        public static SceneRecord sceneForNewObjects = activeScene;
        public static readonly List<SceneRecord> loadedScenes = new List<SceneRecord> { activeScene };
        public static Func<string, bool> placeholderAllowed = n => true;
        public static Action<string> buildScene = n => { };
        public static Action<string> log = Console.WriteLine;
        public static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        public static readonly List<string> pendingUnloads = new List<string>();
        public static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static int deferDepth;
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        public static int frameCount;

        // ---------- lifecycle ----------
        public static void BeginDeferred() => deferDepth++;
        public static void EndDeferred()
        {
            if (--deferDepth > 0) return;
            var list = deferred.ToList();
            deferred.Clear();
            foreach (var mb in list)
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) AwakeEnable(mb);
        }

        public static void Added(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (deferDepth > 0) { deferred.Add(mb); return; }
            if (mb.gameObject.activeInHierarchy) AwakeEnable(mb);
        }

        static void AwakeEnable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable");
        }

        static IEnumerable<MonoBehaviour> Subtree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) yield return mb;
            foreach (var child in go.transform.children.ToArray())
                foreach (var mb in Subtree(child.gameObject)) yield return mb;
        }

        public static void Activated(GameObject go)
        {
            if (deferDepth > 0)
            {
                foreach (var mb in Subtree(go)) if (!deferred.Contains(mb)) deferred.Add(mb);
                return;
            }
            foreach (var mb in Subtree(go).ToList())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) AwakeEnable(mb);
        }

        public static void Deactivated(GameObject go)
        {
            // Only the coroutines stop here and no OnDisable is sent, whereas Unity sends
            // OnDisable to each enabled script when its object becomes inactive. DestroyNow
            // likewise sends OnDestroy but never OnDisable.
            foreach (var mb in Subtree(go)) mb.coroutines.Clear();
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            var found = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1));
                if (found.Count > 0) break;
            }
            return methodCache[(type, name)] = found.ToArray();
        }

        public static bool Has(MonoBehaviour mb, string name) => Methods(mb.GetType(), name).Length > 0;

        // calls a message on one script; an exception is logged and the game goes on, as in Unity
        public static bool Invoke(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            var ms = Methods(mb.GetType(), name);
            if (ms.Length == 0) return false;
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms[0];
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                var pt = m.GetParameters()[0].ParameterType;
                object a = arg;
                if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible) a = Convert.ChangeType(a, pt);
                if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
                args = new[] { a };
            }
            var saved = sceneForNewObjects;
            try
            {
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException, mb, name); }
            finally { sceneForNewObjects = saved; }
            return true;
        }

        public static void LogException(Exception ex, MonoBehaviour mb, string name)
        {
            var lines = (ex.StackTrace ?? "").Split('\n').Take(4).Select(l => l.Trim());
            log($"Error: {ex.GetType().Name}: {ex.Message} in {mb?.GetType().Name}.{name} on {mb?.gameObject?.name}\n   " + string.Join("\n   ", lines));
        }

        public static void SendMessage(GameObject go, string name, object value, bool hasArg)
        {
            // as in Unity: a destroyed object's SendMessage throws (the message is not silently lost)
            if (go == null) throw new NullReferenceException($"The object of type 'GameObject' has been destroyed but you are still trying to access it ({name}).");
            bool received = false;
            if (go.activeInHierarchy)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && Has(mb, name))
                    {
                        Invoke(mb, name, value, hasArg);
                        received = true;
                    }
            if (!received) log($"SendMessage {name} has no receiver! ({go.name})");
        }

        // ---------- finding ----------
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.Trim('/').Split('/');
            GameObject first = null;
            bool exists = false;
            foreach (var o in objects)
            {
                if (o.destroyed || o.name != parts[0]) continue;
                exists = true;
                if (o.activeInHierarchy) { first = o; break; }
            }
            // When no object of that name exists at all, this stub makes an empty placeholder
            // object of that name (if placeholderAllowed accepts it) and returns it, where Unity's
            // GameObject.Find returns null. If only an inactive object has the name, the result is
            // still null, as in Unity, since exists blocks the placeholder.
            if (first == null && !exists && placeholderAllowed(parts[0]))
            {
                first = MakePlaceholder(parts[0], null).gameObject;
            }
            if (first == null) return null;
            if (parts.Length == 1) return first;
            var t = first.transform.Find(string.Join("/", parts.Skip(1)));
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }

        public static bool MayPlaceholder(string name) => placeholderAllowed(name);

        public static Transform MakePlaceholder(string name, Transform parent)
        {
            var saved = sceneForNewObjects;
            if (parent != null) sceneForNewObjects = parent.gameObject.scene;
            var go = new GameObject(name) { placeholder = true };
            sceneForNewObjects = saved;
            if (parent != null) go.transform.SetParentRaw(parent);
            return go.transform;
        }

        // ---------- destroying ----------
        public static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) Invoke(mb, "OnDestroy");
                go.transform.SetParentRaw(null);
                foreach (var c in go.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.coroutines.Clear(); }
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mbd && mbd.awoken) Invoke(mbd, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) mb.coroutines.Clear();
            }
            else obj.destroyed = true;
        }

        // ---------- coroutines ----------
        public static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.done || co.owner.destroyed) { co.done = true; co.owner.coroutines.Remove(co); return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    LogException(ex, co.owner, "coroutine");
                    more = false;
                    co.stack.Clear();
                }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; co.owner.coroutines.Remove(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case Coroutine other: return other.done && !endOfFrame;
                case AsyncOperation op: return op.isDone && !endOfFrame;
                default: return !endOfFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.coroutines.Count == 0 || !mb.gameObject.activeInHierarchy) continue;
                foreach (var co in mb.coroutines.ToArray())
                    if (!co.done && co.stack.Count > 0 && Ready(co, endOfFrame)) { co.waitFor = null; Step(co); }
            }
        }

        // ---------- the frame ----------
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = UnityStandIn.Host.FrameTime;
            Time.time += UnityStandIn.Host.FrameTime;
            Time.fixedTime = Time.time;
            // Physics advances once per frame, ahead of the scripts, and no FixedUpdate message is
            // ever sent. Unity steps physics and calls FixedUpdate on its own fixed timestep,
            // which may run zero or several times in one frame.
            Physics.Step();
            UnityEngine.AI.NavMeshAgent.StepAll();
            var list = behaviours.Where(b => !b.destroyed).ToArray();
            foreach (var mb in list)
                if (!mb.destroyed && mb.enabled && !mb.started && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Invoke(mb, "Start");
                }
            foreach (var mb in list)
                if (!mb.destroyed && mb.enabled && mb.started && mb.gameObject.activeInHierarchy) Invoke(mb, "Update");
            RunCoroutines(false);
            DG.Tweening.DOTween.StepAll();
            foreach (var mb in list)
                if (!mb.destroyed && mb.enabled && mb.started && mb.gameObject.activeInHierarchy) Invoke(mb, "LateUpdate");
            RunCoroutines(true);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (var d in pendingDestroys.ToArray())
                if (d.time <= Time.time + 1e-4f)
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.obj);
                }
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var name in pendingUnloads.ToArray()) Unload(name);
            pendingUnloads.Clear();
            foreach (var op in asyncLoads.ToArray()) op.Advance();
            var loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var (name, mode, op) in loads) LoadNow(name, mode, op);
        }

        public static void LoadNow(string name, LoadSceneMode mode, AsyncOperation op)
        {
            var scene = new SceneRecord(name);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var o in objects.ToArray())
                    if (!o.destroyed && o.transform.parent == null && o.scene != dontDestroyScene) DestroyNow(o);
                pendingDestroys.RemoveAll(d => d.obj.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                loadedScenes.Clear();
                activeScene = scene;
            }
            loadedScenes.Add(scene);
            var saved = sceneForNewObjects;
            sceneForNewObjects = scene;
            BeginDeferred();
            try { buildScene(name); }
            catch (Exception ex) { LogException(ex, null, "scene " + name); }
            finally
            {
                sceneForNewObjects = mode == LoadSceneMode.Single ? activeScene : saved;
                EndDeferred();
            }
            if (op != null) op.Finish();
            log($"[scene {name} loaded{(mode == LoadSceneMode.Additive ? " additively" : "")}]");
        }

        public static void Unload(string name)
        {
            var scene = loadedScenes.FirstOrDefault(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
            if (scene == null) return;
            foreach (var o in objects.ToArray())
                if (!o.destroyed && o.transform.parent == null && o.scene == scene) DestroyNow(o);
            loadedScenes.Remove(scene);
        }
    }
}
