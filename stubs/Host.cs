// Stand-in for the engine (not the engine itself): the host that runs the scripts. It keeps the
// scene's objects, runs the player loop on simulated game time (Start, Update, coroutines, tweens,
// end-of-frame destroys and scene loads), sends pointer events as the event system does and prints
// what the scene shows in place of a renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEditor;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Game time that one frame lasts.
        /// </summary>
        public static float FrameTime = 1f / 60;
        public static float time { get; private set; }

        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Transform> prefabRoots = new List<Transform>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string sceneToLoad;
        internal static bool buildingPrefab;
        static bool loading;
        static GameObject hovered;

        /// <summary>
        /// The scene that is loaded, and every line that Debug printed.
        /// </summary>
        public static string Scene { get; private set; }
        public static readonly List<string> Logs = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static event Action<string> SceneLoaded = name => { };

        internal static void AddRoot(Transform t) => RootsOf(t.gameObject).Add(t);
        internal static List<Transform> RootsOf(GameObject go) => go.prefab ? prefabRoots : roots;

        internal static IEnumerable<GameObject> SceneObjects() => roots.ToList().SelectMany(r => r.gameObject.Descendants(true));

        /// <summary>
        /// Runs the static constructors of the [InitializeOnLoad] classes of the scripts'
        /// assemblies, as the editor does at start-up, and knows their scripts from then on.
        /// </summary>
        public static void LoadScripts(params Assembly[] assemblies)
        {
            MonoImporter.assemblies.AddRange(assemblies.Except(MonoImporter.assemblies).ToList());
            foreach (var type in assemblies.SelectMany(a => a.GetTypes()).Where(t => t.IsDefined(typeof(InitializeOnLoadAttribute), false)))
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
        }

        /// <summary>
        /// Makes the objects that build creates prefabs: outside every scene, never started or
        /// found, only copied by Instantiate.
        /// </summary>
        public static T Prefab<T>(Func<T> build)
        {
            buildingPrefab = true;
            try
            {
                return build();
            }
            finally
            {
                buildingPrefab = false;
            }
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static void RequestScene(string name)
        {
            if (scenes.ContainsKey(name)) sceneToLoad = name;
            else LoadScene(name);
        }

        /// <summary>
        /// Loads a scene at once: every root not kept by DontDestroyOnLoad goes, then the scene's
        /// builder makes the new one.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because the host has no builder registered under that name.");
                return;
            }
            foreach (var root in roots.ToList().Where(r => !r.gameObject.keptOnLoad))
            {
                DestroyNow(root.gameObject);
            }
            Scene = name;
            // As when the engine reads a scene file, every object has its values before any wakes.
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var root in roots.ToList()) AwakeHierarchy(root.gameObject);
            SceneLoaded(name);
        }

        /// <summary>
        /// Forgets every object, tween, coroutine and input, for a fresh run.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in roots.Concat(prefabRoots).ToList()) DestroyNow(root.gameObject);
            DG.Tweening.DOTween.KillAll();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneToLoad = null;
            Scene = null;
            hovered = null;
            QuitRequested = false;
            Logs.Clear();
            Input.Clear();
        }

        internal static void Awake(Component component)
        {
            if (loading || !(component is Behaviour b) || b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            foreach (var c in go.Descendants(false).SelectMany(g => g.components).ToList()) Awake(c);
        }

        static void Call(Behaviour b, string message)
        {
            var method = Message(b.GetType(), message);
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, name)] = method;
            }
            return method;
        }

        /// <summary>
        /// Live behaviours in script execution order, ties in creation order.
        /// </summary>
        static List<Behaviour> Ordered() => components.OfType<Behaviour>()
            .Where(b => !b.destroyed && !b.gameObject.prefab)
            .OrderBy(b => MonoImporter.OrderOf(b.GetType()))
            .ToList();

        /// <summary>
        /// One frame: Start for behaviours that have not started, Update, coroutines, tweens,
        /// end-of-frame coroutines, then the destroys and the scene load asked for.
        /// </summary>
        public static void Step()
        {
            time += FrameTime;
            List<Behaviour> toStart;
            while ((toStart = Ordered().Where(b => !b.started && b.isActiveAndEnabled).ToList()).Count > 0)
            {
                foreach (var b in toStart.Where(b => !b.started && b.isActiveAndEnabled))
                {
                    b.started = true;
                    b.EngineStart();
                    Call(b, "Start");
                }
            }
            foreach (var b in Ordered().Where(b => b.started))
            {
                if (b.isActiveAndEnabled) Call(b, "Update");
            }
            RunCoroutines(false);
            DG.Tweening.DOTween.Update(FrameTime);
            RunCoroutines(true);
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.Clear();
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        /// <summary>
        /// Runs frames until the given game time has passed, or the program quits.
        /// </summary>
        public static void Run(float seconds)
        {
            for (var end = time + seconds; time < end && !QuitRequested;) Step();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                    go.transform.Siblings().Remove(go.transform);
                    foreach (var c in go.components) c.destroyed = true;
                    components.RemoveAll(c => c.gameObject == null || (object)c.gameObject == go);
                    break;
                case Transform _:
                    throw new InvalidOperationException("A Transform cannot be destroyed; destroy its GameObject.");
                case Component c:
                    c.gameObject.components.Remove(c);
                    components.Remove(c);
                    break;
            }
            obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object is inactive or destroyed.");
                return null;
            }
            var co = new Coroutine(owner, routine);
            co.Advance();
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (co.Ready(endOfFrame, time)) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Sends a pointer event to the first object up from target that handles it, to each of
        /// that object's components that do.
        /// </summary>
        static void Send<T>(GameObject target, Action<T, PointerEventData> send) where T : class
        {
            for (var t = target?.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                var data = new PointerEventData();
                foreach (var h in handlers)
                {
                    try
                    {
                        send(h, data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Puts the mouse over target: the object it leaves gets pointer exit, target pointer enter.
        /// </summary>
        public static void PointerEnter(GameObject target)
        {
            if (hovered == target) return;
            if (hovered != null) PointerExit(hovered);
            hovered = target;
            Input.mousePosition = target.transform.position;
            Send<IPointerEnterHandler>(target, (h, d) => h.OnPointerEnter(d));
        }

        /// <summary>
        /// The mouse leaves target, for a place where nothing is.
        /// </summary>
        public static void PointerExit(GameObject target)
        {
            if (hovered == target) hovered = null;
            Input.mousePosition = new Vector3(1e6f, 1e6f);
            Send<IPointerExitHandler>(target, (h, d) => h.OnPointerExit(d));
        }

        /// <summary>
        /// A left click on target: enter, then down, up and click, with the button down for the
        /// next frame.
        /// </summary>
        public static void Click(GameObject target)
        {
            PointerEnter(target);
            Input.mousePosition = target.transform.position;
            Input.mouseDown = true;
            Input.anyKeyDown = true;
            Send<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d));
            Send<IPointerUpHandler>(target, (h, d) => h.OnPointerUp(d));
            Send<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d));
        }

        public static void KeyDown() => Input.anyKeyDown = true;

        public static void Scroll(GameObject target, float delta)
        {
            Input.mousePosition = target.transform.position;
            Input.mouseScrollDelta = new Vector2(0, delta);
        }

        /// <summary>
        /// The first active scene object with this id or name.
        /// </summary>
        public static GameObject Find(string idOrName) => SceneObjects().Where(g => g.activeInHierarchy)
            .FirstOrDefault(g => g.GetInstanceID().ToString() == idOrName.TrimStart('#') || g.name == idOrName);

        /// <summary>
        /// What the scene shows: each active object that draws or takes pointer events, then each
        /// playing sound.
        /// </summary>
        public static string Screen()
        {
            var text = new StringBuilder($"scene {Scene}, time {time:0.00}\n");
            foreach (var go in SceneObjects().Where(g => g.activeInHierarchy))
            {
                var parts = new List<string>();
                foreach (var c in go.components.Where(c => !(c is Behaviour b) || b.enabled))
                {
                    switch (c)
                    {
                        case TMPro.TMP_Text t:
                            parts.Add($"text \"{t.text?.Replace("\n", "\\n")}\" {t.color}");
                            break;
                        case Image i:
                            parts.Add($"image {i.sprite?.name ?? "none"} {i.color}" + (i.material.name == Graphic.DefaultMaterial ? "" : $" material {i.material.name}"));
                            break;
                        case RawImage r:
                            parts.Add($"raw image {r.texture?.name ?? "none"} {r.color}");
                            break;
                        case SpriteRenderer s:
                            parts.Add($"sprite {s.sprite?.name ?? "none"} {Color.white}");
                            break;
                        case Selectable s:
                            parts.Add(s.interactable ? $"{s.GetType().Name}" : $"{s.GetType().Name} (not interactable)");
                            break;
                    }
                    if (c is Slider slider) parts.Add($"value {slider.value:0.##}");
                }
                if (parts.Count == 0 && !go.components.Any(c => c is IEventSystemHandler || c is Collider2D)) continue;
                text.Append($"#{go.GetInstanceID()} {go.name} at {go.transform.position}: {string.Join(", ", parts)}\n");
            }
            foreach (var source in components.OfType<AudioSource>().Where(s => s.isPlaying))
            {
                text.Append($"sound {source.clip.name} volume {source.volume:0.##}\n");
            }
            return text.ToString();
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object wait;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready(bool endOfFrame, float time)
        {
            switch (wait)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return !endOfFrame && time >= resumeAt - 1e-4f;
                case WaitUntil w:
                    return !endOfFrame && w.predicate();
                default:
                    return !endOfFrame;
            }
        }

        /// <summary>
        /// Runs the routine to its next yield.
        /// </summary>
        internal void Advance()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds w) resumeAt = Host.time + w.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Input
    {
        public static bool anyKeyDown { get; internal set; }
        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }
        internal static bool mouseDown;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        /// <summary>
        /// What the user did lasts one frame; the mouse stays where it is.
        /// </summary>
        internal static void Clear()
        {
            anyKeyDown = false;
            mouseDown = false;
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "persistent");

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        static void Print(string line)
        {
            Host.Logs.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) => Print(message?.ToString());
        public static void LogWarning(object message) => Print("Warning: " + message);
        public static void LogError(object message) => Print("Error: " + message);
        public static void LogException(Exception exception) => Print("Exception: " + exception);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
    }
}
