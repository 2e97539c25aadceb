// Stand-in for the Unity engine API: the frame loop that the host drives (messages, coroutines, timers,
// destroys, scene loads, Instantiate's copy of a tree), written from what the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool prefabMode;
        public static bool quitRequested;
        public static IReadOnlyList<GameObject> objects => sceneObjects;

        internal static long counter;
        internal static bool building;
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> timers = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate and the physics step run exactly once per Frame here. Unity instead runs
            // them zero or more times per rendered frame to keep a fixed timestep.
            Broadcast("FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            RunCoroutines(true);
            RunStarts();
            Input.SendMouseEvents();
            Broadcast("Update");
            RunCoroutines(false);
            foreach (var timer in timers.Where(t => t.time <= Time.time).ToList())
            {
                timers.Remove(timer);
                if (timer.owner) Call(timer.owner, timer.method, null);
            }
            Input.EndFrame();
            ProcessDestroys();
            if (SceneManager.pending >= 0) SceneManager.LoadPending();
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            do Frame(); while (Time.time < end - 0.0001f && !quitRequested);
        }

        public static void Reset()
        {
            foreach (GameObject go in sceneObjects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            sceneObjects.Clear();
            components.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            timers.Clear();
            SceneManager.Reset();
            Input.SetPointer(Vector2.zero, false);
            Input.EndFrame();
            Time.time = 0;
            prefabMode = quitRequested = false;
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.inScene || !go.activeInHierarchy) return;
            var tree = new List<Component>();
            Gather(go, tree);
            AwakeAll(tree.OrderBy(c => c.id));
        }

        static void Gather(GameObject go, List<Component> list)
        {
            list.AddRange(go.components);
            foreach (Transform child in go.transform.children) Gather(child.gameObject, list);
        }

        internal static void AwakeAll(IEnumerable<Component> list)
        {
            foreach (Component c in list.ToList())
            {
                if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) continue;
                c.awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake", null);
            }
        }

        static bool Live(Component c) => !c.destroyed && c.awoken && c is MonoBehaviour b && b.enabled && c.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            foreach (Component c in components.ToList())
            {
                if (!Live(c) || c.started) continue;
                c.started = true;
                // A Start that returns IEnumerator is only invoked here, and its result is
                // dropped, so none of its body runs. Unity runs such a Start as a coroutine.
                Call(c, "Start", null);
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in components.ToList())
            {
                if (Live(c) && c.started) Call(c, message, null);
            }
        }

        internal static void Call(Component c, string name, object arg)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                }
                methods[(type, name)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Step(Coroutine co)
        {
            co.frame = frame;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = top.Current;
                if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool fixedStep)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.frame == frame || (co.wait is WaitForFixedUpdate) != fixedStep) continue;
                bool ready = co.wait switch
                {
                    WaitForSeconds _ => Time.time >= co.until - 0.0001f,
                    CustomYieldInstruction c => !c.keepWaiting,
                    Coroutine other => other.done,
                    _ => true,
                };
                if (ready) Step(co);
            }
        }

        static void ProcessDestroys()
        {
            foreach (var entry in destroyQueue.Where(d => d.time <= Time.time + 0.0001f).ToList())
            {
                destroyQueue.Remove(entry);
                if (entry.obj is GameObject go) DestroyNow(go);
                else if (entry.obj is Component c && c)
                {
                    if (c.awoken) Call(c, "OnDestroy", null);
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    components.Remove(c);
                }
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (Component c in go.components)
            {
                if (c.awoken && c is MonoBehaviour) Call(c, "OnDestroy", null);
                c.destroyed = true;
            }
            go.destroyed = true;
            go.transform.parentTransform?.children.Remove(go.transform);
            sceneObjects.Remove(go);
            components.RemoveAll(c => c.owner == (object)go);
        }

        internal static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            else if (parent == null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag, layer = source.layer };
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied here, including private and non-serialized
                    // ones, and arrays, lists and dictionaries are rebuilt element by element.
                    // Unity's Instantiate copies only serialized fields, so the others keep their
                    // initial values on the copy.
                    f.SetValue(to, Map(f.GetValue(from), map));
                }
            }
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Map(array.GetValue(i), map), i);
                    return newArray;
                case UnityEvent e:
                    var newEvent = (UnityEvent)Activator.CreateInstance(e.GetType());
                    // Every listener is carried over here, retargeted to the clone when its target
                    // was copied. Unity copies only persistent listeners, so ones added at run
                    // time with AddListener are missing from the copy.
                    foreach (UnityAction call in e.listeners)
                    {
                        newEvent.listeners.Add(call.Target != null && map.TryGetValue(call.Target, out object target)
                            ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method) : call);
                    }
                    return newEvent;
                case IDictionary dictionary when value.GetType().IsGenericType:
                    var newDictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dictionary) newDictionary[Map(entry.Key, map)] = Map(entry.Value, map);
                    return newDictionary;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Map(item, map));
                    return newList;
                default:
                    return value;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime is a fixed 1/60 second here, and unscaledDeltaTime equals it. In Unity,
        /// deltaTime is the measured frame time scaled by timeScale.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float unscaledDeltaTime => deltaTime;
        /// <summary>
        /// fixedDeltaTime is tied to deltaTime and cannot be set here. Unity's defaults to 0.02
        /// seconds and can be assigned.
        /// </summary>
        public static float fixedDeltaTime => deltaTime;
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// Only Single exists here, while Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static Scene active = new Scene { buildIndex = -1 };
        internal static int pending = -1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void RegisterScene(int buildIndex, Action build) => builders[buildIndex] = build;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            int index = pending;
            pending = -1;
            foreach (GameObject go in Engine.sceneObjects.Where(g => g.transform.parent == null && !g.kept).ToList()) Engine.DestroyNow(go);
            active = new Scene { buildIndex = index };
            int first = Engine.components.Count;
            Engine.building = true;
            try
            {
                // An index with no registered builder throws KeyNotFoundException here. Unity
                // instead logs an error that the scene cannot be loaded.
                builders[index]();
            }
            finally
            {
                Engine.building = false;
            }
            Engine.AwakeAll(Engine.components.Skip(first));
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            builders.Clear();
            sceneLoaded = null;
            pending = -1;
            active = new Scene { buildIndex = -1 };
        }
    }
}
