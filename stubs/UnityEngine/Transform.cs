// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine not rebuilt): parent and children,
// Find/FindChild by name or path "a/b/c", local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, this)) return;
            for (var a = p; !ReferenceEquals(a, null); a = a.parentT) if (ReferenceEquals(a, this)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool wasActive = go.activeInHierarchy;
            if (!ReferenceEquals(parentT, null)) parentT.children.Remove(this);
            parentT = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (wasActive != go.activeInHierarchy) go.RefreshActive();
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public void SetAsLastSibling()
        {
            if (ReferenceEquals(parentT, null)) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        // Path lookup below this transform: "a/b/c" goes one child name per step.
        public Transform Find(string name)
        {
            if (name == null) return null;
            var t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return ReferenceEquals(parentT, null) ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = ReferenceEquals(parentT, null) ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return ReferenceEquals(parentT, null) ? localRot : parentT.rotation * localRot; }
            set { localRot = ReferenceEquals(parentT, null) ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return ReferenceEquals(parentT, null) ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        internal void CopyLocal(Transform from) { localPos = from.localPos; localRot = from.localRot; localScl = from.localScl; }

        // AddComponent<RectTransform> turns the object's Transform into a RectTransform, as Unity does.
        internal void MakeRect()
        {
            if (this is RectTransform) return;
            var r = new RectTransform();
            r.go = go;
            r.CopyLocal(this);
            r.parentT = parentT;
            r.children = children;
            foreach (var c in children) c.parentT = r;
            if (!ReferenceEquals(parentT, null)) parentT.children[parentT.children.IndexOf(this)] = r;
            go.components[0] = r;
            destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 size = new Vector2(100, 100);

        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        /// <summary>
        /// Here this is just the x and y of localPosition; Unity measures anchoredPosition from the
        /// anchor reference point, so the two agree only for centred anchors and pivot.
        /// </summary>
        public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// Always centred at half size, with the width and height taken from sizeDelta; in Unity
        /// the rect follows the pivot and, for spread anchors, the parent's size.
        /// </summary>
        public Rect rect { get { return new Rect(-0.5f * size.x, -0.5f * size.y, size.x, size.y); } }
    }
}
