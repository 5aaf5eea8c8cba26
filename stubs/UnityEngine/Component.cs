// Stand-in for Unity's UnityEngine.Component and Behaviour (engine not rebuilt): a part of a GameObject that
// reaches its object, its transform and its sibling components; Behaviour adds `enabled` (OnEnable/OnDisable).

namespace UnityEngine
{
    /// <summary>
    /// Destroying runs in a fixed order: a Transform is refused with Unity's error, a Behaviour is
    /// disabled (OnDisable), an awoken MonoBehaviour gets OnDestroy, and only then is it removed
    /// from its object. Cloning a component copies its whole GameObject and returns the copy at the
    /// same index in the component list. Without an object, name falls back to the component's own.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name
        {
            get { return go == null ? base.name : go.name; }
            set { if (go == null) base.name = value; else go.name = value; }
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                return;
            }
            if (this is Behaviour b) b.Disable();
            if (this is MonoBehaviour mb && mb.awoken) EditorLoop.CallMessage(mb, "OnDestroy");
            destroyed = true;
            if (go != null) go.components.Remove(this);
            if (this is MonoBehaviour m) EditorLoop.Forget(m);
        }

        internal override Object CloneObject()
        {
            if (go == null) return base.CloneObject();
            var copy = (GameObject)go.CloneObject();
            return copy.components[go.components.IndexOf(this)];
        }

        // Called on a component copied by Instantiate (built-in components drop per-instance state here).
        internal virtual void OnCopied() { }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        internal bool awoken, onEnableCalled;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (go != null && !destroyed) RefreshState();
            }
        }
        internal void SetEnabledFlag(bool value) { enabledFlag = value; }
        public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && go != null && go.activeInHierarchy; } }

        // Awake on first activation, then OnEnable/OnDisable as the enabled and active state changes.
        internal void RefreshState()
        {
            bool active = go.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                if (this is MonoBehaviour mb) EditorLoop.CallMessage(mb, "Awake");
                if (destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && enabledFlag;
            if (want && !onEnableCalled)
            {
                onEnableCalled = true;
                if (this is MonoBehaviour mb) EditorLoop.CallMessage(mb, "OnEnable");
            }
            else if (!want) Disable();
            if (!go.activeInHierarchy && this is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal void Disable()
        {
            if (!onEnableCalled) return;
            onEnableCalled = false;
            if (this is MonoBehaviour mb) EditorLoop.CallMessage(mb, "OnDisable");
        }

        internal override void OnCopied() { awoken = false; onEnableCalled = false; }
    }
}
