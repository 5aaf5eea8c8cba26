// Stand-in for Unity's rendering types (engine not rebuilt): shaders and materials hold their properties,
// meshes hold their arrays, renderers hand out a per-renderer material copy as Unity does, canvases hold their
// camera; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Bilinear = 1 }
    public enum TextAlignment { Center = 1 }
    public enum TextAnchor { MiddleCenter = 4 }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        Shader() { }
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (shaders)
            {
                // Any name gets a shader, made on first request, so a misspelt name still gives
                // one, whereas Unity's Shader.Find returns null when no such shader exists.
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

        // Every shader here is taken to declare the common _Color and _MainTex; others exist once set.
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || props.ContainsKey(name); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_Offset"] = value; }

        T Get<T>(string name, T fallback) { return props.TryGetValue(name, out var v) && v is T t ? t : fallback; }

        internal override void CopyState() { props = new Dictionary<string, object>(props); }
    }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        /// <summary>
        /// Both of these give the instance ID rather than a graphics-API handle as Unity does, so
        /// native code has no real texture behind the value.
        /// </summary>
        public int GetNativeTextureID() { return GetInstanceID(); }
        public IntPtr GetNativeTexturePtr() { return new IntPtr(GetInstanceID()); }
    }

    public sealed class RenderTexture : Texture { }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; }
        public Rect rect { get; }
        public Vector4 border { get; }
    }

    public sealed class Mesh : Object
    {
        // As in Unity, the arrays are copied in and out.
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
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

        // Nothing is lit here, so the mesh keeps no normals.
        public void RecalculateNormals() { }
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
        }
        internal override void OnCopied() { instanced = false; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;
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
        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                var m = mf == null ? null : mf.sharedMesh;
                if (m == null) return new Bounds(transform.position, Vector3.zero);
                m.RecalculateBounds();
                // Only position and scale are applied, so rotation leaves the box unchanged where
                // Unity's world-axis box would grow; the mesh bounds are also recomputed on each
                // read, unlike Unity.
                return new Bounds(transform.TransformPoint(m.bounds.center), Vector3.Scale(m.bounds.size, transform.lossyScale));
            }
        }
        internal override void OnCopied() { instanced = false; }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
    }

    public sealed class Camera : Behaviour { }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public static class GL
    {
        /// <summary>
        /// Both overloads do nothing, whereas Unity hands the event ID to the native plugin's
        /// render callback.
        /// </summary>
        public static void IssuePluginEvent(int eventID) { }
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
    }

    public struct AnimatorStateInfo
    {
        internal float time;
        public float normalizedTime { get { return time; } }
    }

    // Holds the parameters and the state last played; no clips run.
    public sealed class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        float stateStart;

        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void Play(string stateName) { state = stateName; stateStart = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // This is the seconds since Play, not a fraction of the clip's length as in Unity:
            // half a second after Play gives 0.5 here, whatever the clip's length.
            return new AnimatorStateInfo { time = state == null ? 0f : Time.time - stateStart };
        }

        internal override void CopyState() { parameters = new Dictionary<string, object>(parameters); }
    }

    // No clips run.
    public sealed class Animation : Behaviour
    {
        public bool Play() { return true; }
        public void Stop() { }
    }
}
