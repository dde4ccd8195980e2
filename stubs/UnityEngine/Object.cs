// Stand-in for the Unity engine (not Unity's code): Object, GameObject, Component, Behaviour and
// MonoBehaviour, with the lifecycle that Unity documents (Awake, OnEnable, Start, Update, coroutines,
// Destroy at the end of the frame, Unity's null for destroyed objects). Only the members src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value ?? ""; }
        public int GetInstanceID() => id;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Cloner.CloneTree(go);
            if (original is Component c)
            {
                var clone = Cloner.CloneTree(c.gameObject);
                int i = c.gameObject.components.IndexOf(c);
                return (T)(Object)clone.components[i];
            }
            var copy = (T)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.pendingDestroys.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var root = go.transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.scene = Engine.dontDestroyScene;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool placeholder;
        internal SceneRecord scene;
        string _tag = "Untagged";
        readonly Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, while a GameObject made in Unity with this
            // constructor gets a plain Transform.
            _transform = new RectTransform();
            _transform.gameObject = this;
            components.Add(_transform);
            scene = Engine.sceneForNewObjects;
            Engine.objects.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored as the tag here; Unity rejects a tag that is not in the project's
        /// tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }
        public int layer { get; set; }
        public bool CompareTag(string tag) => _tag == tag;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelf) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activated(this);
            if (was && !now) Engine.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponentNoAdd(rc.type) == null) AddComponent(rc.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }

        internal Component GetComponentNoAdd(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // A placeholder object stands for one that a scene would have held: it carries any of the engine's own
        // components that its callers ask for; the game's scripts sit where the scene tables put them.
        internal Component GetComponent(Type type)
        {
            // Unity's GetComponent only looks and returns null when nothing matches; the add below
            // happens only in this stub.
            var c = GetComponentNoAdd(type);
            if (c == null && placeholder && !type.IsAbstract && !type.IsInterface && !destroyed
                && (type.Namespace ?? "").StartsWith("UnityEngine")) c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>()
        {
            var c = GetComponent(typeof(T));
            return c == null ? default : (T)(object)c;
        }

        public Component[] GetComponents(Type type)
        {
            var list = components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
            if (list.Count == 0 && GetComponent(type) is Component added) list.Add(added);
            // an array of the asked type, as Unity makes it: callers cast it to that type
            var result = (Component[])Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) result[i] = list[i];
            return result;
        }

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();

        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true);

        public static GameObject Find(string name) => Engine.Find(name);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => !o.destroyed && o._tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            void Walk(Transform t)
            {
                if (!t.gameObject.activeInHierarchy) return;
                foreach (var c in t.gameObject.components)
                    if (!c.destroyed && c is T x) list.Add(x);
                for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i));
            }
            Walk(transform);
            return list.ToArray();
        }
        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                // Disabling invokes nothing here, whereas Unity calls OnDisable when a behaviour
                // that was enabled on an active object is disabled.
                if (value && this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) Engine.Invoke(mb, "OnEnable");
            }
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A routine starts here even when the object is inactive; Unity refuses that, logs an
            // error and returns null.
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.Step(co);   // runs at once up to its first yield, as Unity does
            return co;
        }

        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    // Instantiate: the whole tree with its components; the fields that Unity serializes are copied, and
    // references inside the tree point at the clones.
    static class Cloner
    {
        public static GameObject CloneTree(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            Engine.BeginDeferred();
            GameObject clone;
            try
            {
                clone = CloneObjects(original, null, map);
                var ot = original.transform;
                clone.transform.localPosition = ot.position;
                clone.transform.localRotation = ot.rotation;
                clone.transform.localScale = ot.lossyScale;
                clone.name = original.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, (Component)pair.Value, map);
            }
            finally { Engine.EndDeferred(); }
            return clone;
        }

        static GameObject CloneObjects(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            var c = new GameObject(o.name) { placeholder = o.placeholder, tag = o.tag, layer = o.layer, activeSelf = o.activeSelf };
            map[o] = c;
            map[o.transform] = c.transform;
            if (parent != null) c.transform.SetParentRaw(parent);
            var ot = o.transform;
            c.transform.localPosition = ot.localPosition;
            c.transform.localRotation = ot.localRotation;
            c.transform.localScale = ot.localScale;
            ((RectTransform)c.transform).sizeDelta = ((RectTransform)ot).sizeDelta;
            foreach (var comp in o.components)
            {
                if (comp is Transform || comp.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(comp.GetType(), true);
                nc.gameObject = c;
                c.components.Add(nc);
                map[comp] = nc;
            }
            for (int i = 0; i < ot.childCount; i++) CloneObjects(ot.GetChild(i).gameObject, c.transform, map);
            return c;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly && from.GetType().Namespace != null
                              && from.GetType().Namespace.StartsWith("UnityEngine");
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Name == "_gameObject") continue;
                    if (!engineType && !(f.IsPublic || f.IsDefined(typeof(SerializeField))) ) continue;
                    if (f.IsNotSerialized) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (to is MonoBehaviour mb) Engine.Added(mb);
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Remap(e, map));
                    return nl;
                default: return v;
            }
        }
    }
}
