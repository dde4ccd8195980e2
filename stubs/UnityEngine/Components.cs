// Stand-in for the Unity engine (not Unity's code): the engine components and assets that src/ uses,
// kept as plain state (nothing is drawn or heard): renderers and materials, audio, animators,
// particles, lines, meshes, cameras (a plain top-down projection), canvases. Only the members src/ calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class GUIStyle { }
    public class Collision2D { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        internal Material Copy() { var m = (Material)MemberwiseClone(); m.name = name + " (Instance)"; return m; }
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        Material shared;
        [NonSerialized] bool instanced;
        internal Vector3 localSize = Vector3.one;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public Material sharedMaterial { get => shared ??= new Material(); set { shared = value; instanced = false; } }
        // each renderer gets its own copy of its material on first use, as in Unity
        public Material material
        {
            get
            {
                if (!instanced) { shared = sharedMaterial.Copy(); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = false; }
        }
        public Bounds bounds
        {
            get
            {
                var s = Vector3.Scale(transform.lossyScale, localSize);
                // The bounds are a box of localSize (one unit unless set), scaled by lossyScale
                // and centred on the transform's position, whatever is drawn. Unity derives a
                // renderer's bounds from its mesh or sprite.
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get => points.Count;
            set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        internal Color startColor = Color.white, endColor = Color.white;
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh mesh { get => _mesh ??= new Mesh(); set => _mesh = value; }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }
        // the clips are blank: a clip that does not loop has ended as soon as it starts
        public bool isPlaying => playing && !paused && loop && clip != null;
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        internal string state = "";
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetInteger(string name, int value) => ints[name] = value;
        /// <summary>
        /// Play only stores the state name, and the integers set above drive no transitions. In
        /// Unity the controller's transitions read them and the state plays over time.
        /// </summary>
        public void Play(string stateName) => state = stateName;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        /// <summary>
        /// isPlaying stays true from Play until Stop. In Unity a system that does not loop stops by
        /// itself once its duration and its particles are over.
        /// </summary>
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        internal MinMaxGradient lifetimeColor;

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem owner;
            internal ColorOverLifetimeModule(ParticleSystem owner) { this.owner = owner; }
            public MinMaxGradient color { get => owner.lifetimeColor; set => owner.lifetimeColor = value; }
        }
        public struct MinMaxGradient
        {
            internal Gradient gradient;
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient { gradient = gradient };
        }
    }

    public class Canvas : Behaviour { public Camera worldCamera { get; set; } }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    // A plain top-down camera: world x/z map to screen x/y around the camera, PixelsPerUnit to a unit;
    // the depth is the height below the camera. WorldToScreenPoint and ScreenPointToRay are each other's
    // inverse.
    public class Camera : Behaviour
    {
        internal static float pixelsPerUnit = 40f;
        public static Camera main
        {
            get
            {
                foreach (var o in Engine.objects)
                    if (!o.destroyed && o.tag == "MainCamera" && o.activeInHierarchy)
                    {
                        var c = o.GetComponentNoAdd(typeof(Camera)) as Camera;
                        if (c != null && c.enabled) return c;
                    }
                // With no enabled camera tagged MainCamera, this stub makes a placeholder camera
                // 20 units up and returns it, whereas Unity's Camera.main returns null then.
                var go = new GameObject("Main Camera") { tag = "MainCamera", placeholder = true };
                go.transform.position = new Vector3(0, 20, 0);
                return go.AddComponent<Camera>();
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - c.x) * pixelsPerUnit,
                               Screen.height / 2f + (position.z - c.z) * pixelsPerUnit,
                               c.y - position.y);
        }
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var c = transform.position;
            var origin = new Vector3(c.x + (pos.x - Screen.width / 2f) / pixelsPerUnit, c.y,
                                     c.z + (pos.y - Screen.height / 2f) / pixelsPerUnit);
            return new Ray(origin, Vector3.down);
        }
    }
}
