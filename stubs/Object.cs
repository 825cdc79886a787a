// Stand-in for the engine (not the engine itself): objects, components and behaviours, with the
// lifetime rules the scripts rely on (destroyed objects equal null, Destroy at the end of the
// frame, Awake on creation), written from the scripts' callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => id;
        public override string ToString() => name;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Host.destroyQueue.Add(obj);

        public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object here keeps its whole root through scene loads, unlike Unity, which
            // keeps only root objects and warns for a child.
            go.transform.Root().gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components are searched here, so FindObjectsOfType&lt;GameObject&gt; or a
        /// ScriptableObject type gives an empty array, unlike Unity, which also returns the loaded
        /// objects of those types.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.components.Where(c => c && !c.gameObject.prefab && c.gameObject.activeInHierarchy).OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Copies the whole hierarchy of original under parent, keeping the local placement.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, throws an InvalidCastException here, unlike Unity, which clones
            // it.
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = Serializer.CopyHierarchy(source, parent);
            if (original is GameObject) return (T)(Object)copy.root;
            return (T)(Object)copy.map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab = Host.buildingPrefab;
        internal bool keptOnLoad;
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform, unlike Unity, where a new GameObject gets a
            // plain Transform.
            transform = (Transform)Attach(typeof(RectTransform));
            Host.AddRoot(transform);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (activeInHierarchy) Host.AwakeHierarchy(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in require.types)
                {
                    if (required != null && GetComponent(required) == null) AddComponent(required);
                }
            }
            var component = Attach(type);
            Serializer.FillNulls(component);
            if (activeInHierarchy && !prefab) Host.Awake(component);
            return component;
        }

        /// <summary>
        /// Adds the component without filling its fields or waking it, for copies.
        /// </summary>
        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Host.components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => Descendants(false).SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// This object and everything under it, depth first in sibling order.
        /// </summary>
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var go in child.gameObject.Descendants(includeInactive)) yield return go;
            }
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting it here calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy && !destroyed;

        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        /// <summary>
        /// What the engine's own components do on their first frame.
        /// </summary>
        internal virtual void EngineStart()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            Serializer.FillNulls(instance);
            return instance;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
