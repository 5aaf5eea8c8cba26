// Stand-in for Unity's UnityEngine.Object (engine not rebuilt): names, Unity's "fake null" (a destroyed object
// equals null and is false as bool), Destroy/DestroyImmediate, Instantiate and FindObjectOfType.
using System;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        static int lastId;
        int instanceId = System.Threading.Interlocked.Increment(ref lastId);
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Removed at the end of the current frame (after `t` seconds), as Unity does.
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EditorLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            // The allowDestroyingAssets flag is ignored, so assets are destroyed like any other
            // object, whereas Unity refuses to destroy an asset unless that flag is true.
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return original.CloneObject();
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        // A copy of an asset (material, texture ...); GameObject and Component copy their hierarchy.
        internal virtual Object CloneObject()
        {
            var copy = ShallowCopy();
            copy.name = name + "(Clone)";
            return copy;
        }

        // A field-by-field copy with its own identity; types holding collections copy them in CopyState.
        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = System.Threading.Interlocked.Increment(ref lastId);
            copy.CopyState();
            return copy;
        }
        internal virtual void CopyState() { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in EditorLoop.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
    }
}
