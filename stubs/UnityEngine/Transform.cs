// Stand-in for the Unity engine (not Unity's code): Transform and RectTransform. Every object's
// transform is a RectTransform here; anchoredPosition is the local x/y, as on an overlay canvas whose
// root sits at the screen centre (540, 1080) with scale 1.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        // foreach over a transform walks its children
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 v = _parent == null ? w : _parent.InverseTransformPoint(w);
            v = _localRotation.Inverse() * (v - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : _parent.rotation.Inverse() * value;
        }
        internal Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }
        public Vector3 forward
        {
            get => rotation * new Vector3(0, 0, 1);
            set
            {
                if (value.magnitude < 1e-5f) return;   // Unity leaves a zero look vector alone
                value.Normalize();
                float yaw = (float)(System.Math.Atan2(value.x, value.z) * 180.0 / System.Math.PI);
                float pitch = (float)(-System.Math.Asin(System.Math.Clamp(value.y, -1f, 1f)) * 180.0 / System.Math.PI);
                rotation = Quaternion.Euler(pitch, yaw, 0);
            }
        }
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) _localRotation = _localRotation * q;
            else rotation = q * rotation;
        }
        public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Engine.Activated(gameObject);
            if (was && !now) Engine.Deactivated(gameObject);
        }
        internal void SetParentRaw(Transform p)
        {
            _parent?.children.Remove(this);
            _parent = p;
            if (p != null) { p.children.Add(this); gameObject.scene = p.gameObject.scene; }
        }
        public void DetachChildren()
        {
            foreach (var c in children.ToArray()) c.SetParent(null, true);
        }

        // Transform.Find looks at inactive children too, and takes a path "a/b"; on a placeholder a
        // missing child is made.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children)
                    if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
                if (next == null)
                {
                    if (!t.gameObject.placeholder || !Engine.MayPlaceholder(part)) return null;
                    next = Engine.MakePlaceholder(part, t);
                }
                t = next;
            }
            return t;
        }
    }

    public static class RectTransformUtility
    {
        // on an overlay canvas the world position of a UI object is its screen point
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera and the rect's rotation and scale are ignored here, so the result is the
            // screen point minus the rect's world position. Unity projects through the camera onto
            // the rect's plane in its own scaled, rotated space.
            localPoint = rect == null ? screenPoint : screenPoint - (Vector2)rect.position;
            return rect != null;
        }
    }

    public class RectTransform : Transform
    {
        Vector2 _sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get => new Vector2(_localPosition.x, _localPosition.y);
            set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
        }
        /// <summary>
        /// sizeDelta is plain storage here, and unlike Unity, setting it changes no rect or child
        /// layout.
        /// </summary>
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
    }
}
