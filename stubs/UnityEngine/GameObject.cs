// Stand-in for Unity's UnityEngine.GameObject (engine not rebuilt): a named object holding a Transform and its
// components; AddComponent runs Awake then OnEnable, SetActive runs OnEnable/OnDisable down the hierarchy,
// Find looks up active objects by name or path, SendMessage calls a method by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Quad = 5 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeFlag = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.go = this;
            components.Add(t);
            EditorLoop.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        internal void SetActiveFlag(bool value) { activeFlag = value; }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeFlag) return false;
                var p = transform.parent;
                return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            RefreshActive();
        }

        // Brings every behaviour of this object and its children in line with its active state.
        internal void RefreshActive()
        {
            foreach (var c in components.ToArray())
                if (c is Behaviour b && !b.destroyed) b.RefreshState();
            foreach (var child in transform.children.ToArray())
                child.gameObject.RefreshActive();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) transform.MakeRect();
                return transform;
            }
            if (type.Namespace == "UnityEngine.UI" || type == typeof(Canvas)) transform.MakeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b) b.RefreshState();
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EditorLoop.Register(mb);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = Collect<T>(true, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false).ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !ReferenceEquals(t, null); t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        List<T> Collect<T>(bool children, bool includeInactive, bool firstOnly)
        {
            var found = new List<T>();
            CollectInto(found, children, includeInactive, firstOnly);
            return found;
        }
        void CollectInto<T>(List<T> found, bool children, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components)
            {
                if (c.destroyed || !(c is T tc)) continue;
                found.Add(tc);
                if (firstOnly) return;
            }
            if (!children) return;
            foreach (var child in transform.children)
            {
                child.gameObject.CollectInto(found, true, includeInactive, firstOnly);
                if (firstOnly && found.Count > 0) return;
            }
        }

        // Calls the method on every MonoBehaviour of this object, as Unity's SendMessage does.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                var m = EditorLoop.FindMessage(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                EditorLoop.Invoke(mb, m, ps.Length == 0 ? null : new[] { value });
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds an active object by name, or by path "a/b/c" (a leading '/' names a root object).
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in EditorLoop.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && !ReferenceEquals(t, null) && t.name == parts[i]; i--) t = t.parent;
                if (i < 0 && (!rooted || ReferenceEquals(t, null))) return go;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var mesh = new Mesh { name = type.ToString() };
            const float s = 0.5f;
            // Unity's quad order: bottom-left, top-right, bottom-right, top-left.
            mesh.vertices = new[] { new Vector3(-s, -s, 0), new Vector3(s, s, 0), new Vector3(s, -s, 0), new Vector3(-s, s, 0) };
            mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1) };
            mesh.triangles = new[] { 0, 1, 2, 1, 0, 3 };
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            // This stub gives the quad a BoxCollider, unlike Unity, whose Quad primitive comes
            // with a MeshCollider.
            go.AddComponent<BoxCollider>();
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            var all = new List<GameObject>();
            Gather(all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b) b.Disable();
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) EditorLoop.CallMessage(mb, "OnDestroy");
            var t = transform;
            if (!ReferenceEquals(t.parent, null)) t.parent.children.Remove(t);
            t.parentT = null;
            foreach (var g in all)
            {
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) EditorLoop.Forget(mb);
                }
                g.destroyed = true;
                EditorLoop.Forget(g);
            }
        }

        void Gather(List<GameObject> all)
        {
            if (destroyed) return;
            all.Add(this);
            foreach (var child in transform.children) child.gameObject.Gather(all);
        }

        internal override Object CloneObject() { return Prefab.Copy(this); }
    }
}
