// Stand-in for the engine's editor (not the editor itself): the script execution orders it keeps
// per script class, and the [InitializeOnLoad] start-up that the host runs, written from the
// callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public class InitializeOnLoadAttribute : Attribute
    {
    }

    public class MonoScript : UnityEngine.Object
    {
        readonly Type type;

        internal MonoScript(Type type)
        {
            this.type = type;
            name = type.Name;
        }

        public Type GetClass() => type;
    }

    public class MonoImporter
    {
        internal static readonly List<Assembly> assemblies = new List<Assembly>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();

        internal static int OrderOf(Type type) => orders.TryGetValue(type, out var order) ? order : 0;

        /// <summary>
        /// A script for each behaviour and scriptable object class of the scripts' assemblies.
        /// </summary>
        public static MonoScript[] GetAllRuntimeMonoScripts() => assemblies.SelectMany(a => a.GetTypes())
            .Where(t => typeof(UnityEngine.MonoBehaviour).IsAssignableFrom(t) || typeof(UnityEngine.ScriptableObject).IsAssignableFrom(t))
            .Select(t => new MonoScript(t)).ToArray();

        public static int GetExecutionOrder(MonoScript script) => OrderOf(script.GetClass());

        public static void SetExecutionOrder(MonoScript script, int order) => orders[script.GetClass()] = order;
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        /// <summary>
        /// A call saved with its object, as an author sets one up in the inspector: a copy of the
        /// object calls the copy of the call's target.
        /// </summary>
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call) =>
            unityEvent.AddPersistent(call);
    }
}
