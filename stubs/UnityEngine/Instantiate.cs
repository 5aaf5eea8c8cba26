// Stand-in for Unity's object copying behind Object.Instantiate (engine not rebuilt): a GameObject is copied
// with its children and components; scripts get copies of their serialized fields (public or [SerializeField]),
// references inside the copied hierarchy point to the copies; then Awake/OnEnable run on the active copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Prefab
    {
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is MonoBehaviour && pair.Key.GetType().Assembly != typeof(Object).Assembly)
                    CopyFields(pair.Key, pair.Value, map);
            copy.RefreshActive();
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name);
            go.SetActiveFlag(original.activeSelf);
            go.hideFlags = original.hideFlags;
            if (original.transform is RectTransform ot)
            {
                go.transform.MakeRect();
                var rt = (RectTransform)go.transform;
                rt.sizeDelta = ot.sizeDelta;
            }
            go.transform.CopyLocal(original.transform);
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (var c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc;
                if (c is MonoBehaviour && c.GetType().Assembly != typeof(Object).Assembly)
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                else
                {
                    cc = (Component)c.ShallowCopy();
                    cc.OnCopied();
                }
                if (cc is Behaviour b && c is Behaviour ob) b.SetEnabledFlag(ob.enabled);
                go.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Element types are checked recursively, so an array of arrays or a List of Lists
            // counts as serializable and gets copied here, unlike Unity, which does not serialize
            // such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && !t.IsAbstract;
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, unlike Unity, whose serializer gives a null
            // field of a custom serializable class a new default instance and a null array or list
            // an empty one.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || (vt.IsValueType && vt.Namespace == "UnityEngine")) return value;
            // This stub cuts nesting off with null once depth passes 7, a shallower limit than
            // Unity's serialization depth limit of 10.
            if (depth > 7) return null;
            if (value is Array a)
            {
                var et = vt.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (value is IList list && vt.IsGenericType)
            {
                var et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var item in list) nl.Add(CopyValue(item, et, map, depth + 1));
                return nl;
            }
            if (!Serializable(vt)) return null;
            var copy = Activator.CreateInstance(vt, true);
            foreach (var f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType)) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
            }
            return copy;
        }
    }
}
