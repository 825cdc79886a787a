// Stand-in for the engine (not the engine itself): what the engine's serializer does to the
// scripts' fields: serialized fields are never null, and Instantiate copies a hierarchy with its
// serialized values, pointing references into the original at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Public or [SerializeField] fields of a type the serializer keeps, base classes included;
        /// the engine's own components keep all their state.
        /// </summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type, bool scriptsOnly = false)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var engine = t.Assembly == typeof(Object).Assembly;
                if (engine && scriptsOnly) yield break;
                foreach (var f in t.GetFields(Instance))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An array of arrays passes here, unlike Unity, which does not serialize nested
            // containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // A list of lists passes here too, which Unity's serializer does not keep.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.Namespace?.StartsWith("System") == true) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object New(Type t)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>
        /// Gives each null serialized list, array, event or [Serializable] class field a new empty
        /// value, as the serializer does.
        /// </summary>
        internal static void FillNulls(object target, int depth = 0)
        {
            // Nested values are filled only to eight levels here, while Unity's serializer goes
            // down ten levels.
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType(), true))
            {
                if (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (f.GetValue(target) == null)
                {
                    var value = New(f.FieldType);
                    if (!f.FieldType.IsArray && !(value is IList)) FillNulls(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal class Copy
        {
            public GameObject root;
            public readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>();
        }

        internal static Copy CopyHierarchy(GameObject source, Transform parent)
        {
            var copy = new Copy();
            var wasBuilding = Host.buildingPrefab;
            Host.buildingPrefab = parent != null && parent.gameObject.prefab;
            copy.root = CopyObject(source, parent, copy);
            Host.buildingPrefab = wasBuilding;
            copy.root.name = source.name + "(Clone)";
            foreach (var pair in copy.map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (var f in SerializedFields(pair.Key.GetType()))
                {
                    f.SetValue(pair.Value, Value(f.GetValue(pair.Key), copy, 0));
                }
                FillNulls(pair.Value);
            }
            if (copy.root.activeInHierarchy && !copy.root.prefab) Host.AwakeHierarchy(copy.root);
            return copy;
        }

        static GameObject CopyObject(GameObject source, Transform parent, Copy copy)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            go.transform.SetParent(parent, false);
            var from = (RectTransform)source.transform;
            var to = (RectTransform)go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            copy.map[source] = go;
            copy.map[from] = to;
            foreach (var c in source.components.Where(c => !c.destroyed && !(c is Transform)))
            {
                copy.map[c] = go.Attach(c.GetType());
            }
            foreach (Transform child in from)
            {
                CopyObject(child.gameObject, to, copy);
            }
            return go;
        }

        /// <summary>
        /// The copied value of a field: references into the copied hierarchy point at the copy,
        /// lists and [Serializable] classes are copied element by element.
        /// </summary>
        static object Value(object value, Copy copy, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return copy.map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEventBase e:
                    return e.CopyPersistent(target => (Object)Value(target, copy, depth));
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Value(a.GetValue(i), copy, depth), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(Value(item, copy, depth));
                    return list;
            }
            var type = value.GetType();
            // Below eight levels the same object is shared rather than copied; Unity's serializer
            // copies down ten levels.
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 7) return value;
            var clone = type.IsValueType ? value : New(type);
            foreach (var f in SerializedFields(type))
            {
                f.SetValue(clone, Value(f.GetValue(value), copy, depth + 1));
            }
            return clone;
        }
    }
}
