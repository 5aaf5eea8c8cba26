// Stand-in for Unity's rendering types (engine not rebuilt): shaders and materials hold their properties,
// meshes hold their arrays, renderers hand out a per-renderer material copy as Unity does, cameras and canvases
// hold their settings; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        Shader() { }
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out var s) || !s) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            props = new Dictionary<string, object>(source.props);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST", Vector2.one); } set { props["_MainTex_ST"] = value; } }

        // Every shader here is taken to declare the common _Color and _MainTex; others exist once set.
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || props.ContainsKey(name); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { props[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_Offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_Offset", Vector2.zero); }

        T Get<T>(string name, T fallback) { return props.TryGetValue(name, out var v) && v is T t ? t : fallback; }

        internal override void CopyState() { props = new Dictionary<string, object>(props); }
    }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int GetNativeTextureID() { return GetInstanceID(); }
        public IntPtr GetNativeTexturePtr() { return new IntPtr(GetInstanceID()); }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector4 border { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, Vector4 border)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, border = border, name = texture == null ? "" : texture.name };
        }
    }

    public sealed class Mesh : Object
    {
        // As in Unity, the arrays are copied in and out.
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        Vector2[] u = new Vector2[0];
        int[] t = new int[0];
        public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])n.Clone(); } set { n = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])u.Clone(); } set { u = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])t.Clone(); } set { t = (int[])value.Clone(); } }
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                var f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }

        internal override void CopyState()
        {
            vertices = (Vector3[])vertices.Clone(); normals = (Vector3[])normals.Clone();
            uv = (Vector2[])uv.Clone(); triangles = (int[])triangles.Clone();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh shared;
        bool instanced;
        public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }
        // Like Renderer.material: the first read makes a copy of the shared mesh for this filter.
        public Mesh mesh
        {
            get
            {
                if (!instanced && shared != null) { shared = Instantiate(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        internal override void OnCopied() { instanced = false; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }
        // The first read copies the shared material for this renderer only, as Unity does.
        public Material material
        {
            get
            {
                if (!instanced && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        public Material[] materials { get { return shared == null ? new Material[0] : new[] { material }; } }
        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                var m = mf == null ? null : mf.sharedMesh;
                if (m == null) return new Bounds(transform.position, Vector3.zero);
                m.RecalculateBounds();
                return new Bounds(transform.TransformPoint(m.bounds.center), Vector3.Scale(m.bounds.size, transform.lossyScale));
            }
        }
        internal override void OnCopied() { instanced = false; }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }

    public static class GL
    {
        public static void IssuePluginEvent(int eventID) { }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
    }

    public struct AnimatorStateInfo
    {
        internal float time;
        internal int hash;
        public float normalizedTime { get { return time; } }
        public int shortNameHash { get { return hash; } }
        public bool IsName(string name) { return name != null && name.GetHashCode() == hash; }
    }

    // Holds the parameters and the state last played; no clips run.
    public sealed class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        float stateStart;

        public float speed { get; set; } = 1f;
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateStart = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { time = state == null ? 0f : (Time.time - stateStart) * speed, hash = state == null ? 0 : state.GetHashCode() };
        }

        internal override void CopyState() { parameters = new Dictionary<string, object>(parameters); }
    }

    public sealed class Animation : Behaviour
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public bool Play() { playing = true; return true; }
        public bool Play(string animation) { playing = true; return true; }
        public void Stop() { playing = false; }
        public void Stop(string name) { playing = false; }
    }
}
