// Stand-in for the Unity engine (UnityEngine), which cannot be had here: objects, components,
// script messages, coroutines and the frame loop, plain, driven by the host through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Like Unity, a destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) { c.gameObject.components.Remove(c); (c as MonoBehaviour)?.StopAllCoroutines(); }
            // Destruction takes effect at once here, and no OnDisable or OnDestroy is sent. Unity
            // defers the actual destruction until after the current Update loop and calls both
            // messages.
            obj.destroyed = true;
        }

        /// <summary>
        /// Empty in this stub, so Engine.Reset destroys these objects too. In Unity the object
        /// survives the loading of a new scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.Live<Component>().FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Clones a GameObject's hierarchy with its components; references that lead inside the
        /// original point at the clone's own parts. Serialized fields are copied, as Unity does.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone((GameObject)(Object)original, map);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                                f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            Engine.Refresh(clone);
            return (T)(Object)clone;
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, self = source.self, live = false };
            var t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.angle = source.transform.angle;
            t.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = t;
            foreach (var c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var part = Clone(child.gameObject, map).transform;
                part.parentTransform = t;
                t.children.Add(part);
            }
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            if (!(value is Object[] array)) return value;
            var copy = (Object[])array.Clone();
            for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        public int layer;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal bool self = true, live = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            self = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (live && c is MonoBehaviour b) Engine.Enable(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.live && o.tag == tag);

        internal void DestroyTree()
        {
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyTree();
            transform.parent?.children.Remove(transform);
            foreach (var c in components.ToList()) Destroy(c);
            destroyed = transform.destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: setting it sends no OnEnable or OnDisable, unlike Unity's
        /// enabled property, which does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            // Like Unity, a coroutine does not start on an inactive object.
            if (!gameObject.live) return c;
            Engine.coroutines.Add(c);
            Engine.Resume(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var c = StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, new[] { value }));
            c.method = methodName;
            return c;
        }

        public void StopCoroutine(string methodName) =>
            Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this) && c.method == methodName);

        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this));
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string method;
        internal int frame;
        internal bool atEndOfFrame;
        internal float until;
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    /// <summary>
    /// The host's side of the engine: a fresh start, the frame step, and messages sent to every
    /// active script.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(float due, Action action)> posted = new List<(float, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;
        static bool pastEndOfFrame = true;

        /// <summary>
        /// A restart: every object destroyed, time, input and layers as new, PlayerPrefs read
        /// again from their file.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) Object.Destroy(go);
            coroutines.Clear();
            posted.Clear();
            Time.timeScale = 1;
            Time.time = Time.unscaledTime = 0;
            Input.held.Clear();
            Input.acceleration = Vector3.zero;
            Application.quitRequested = false;
            LayerMask.layers.RemoveRange(1, LayerMask.layers.Count - 1);
            Physics2D.Clear();
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// One frame: pending Starts, physics, Update, then coroutines, those waiting for the end
        /// of the frame last.
        /// </summary>
        public static void Step(float seconds)
        {
            frame++;
            pastEndOfFrame = false;
            Time.unscaledDeltaTime = seconds;
            Time.unscaledTime += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            foreach (var p in posted.Where(p => p.due <= Time.unscaledTime).ToList())
            {
                posted.Remove(p);
                p.action();
            }
            foreach (var b in Live<MonoBehaviour>())
                if (!b.started && Running(b)) { b.started = true; Send(b, "Start"); }
            // Physics runs once a frame with the frame's scaled time. Unity steps it on a fixed
            // timestep, zero or more times a frame, before Update.
            Physics2D.Simulate(Time.deltaTime);
            foreach (var b in Live<MonoBehaviour>())
                if (b.started && Running(b)) Send(b, "Update");
            ResumeAll(false);
            pastEndOfFrame = true;
            ResumeAll(true);
        }

        /// <summary>Sends a message (OnApplicationPause, OnDrawGizmos) to every active script.</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (Running(b)) Send(b, message, args);
        }

        /// <summary>Runs an answer on a later frame, the given seconds on.</summary>
        internal static void Post(Action action, float after) => posted.Add((Time.unscaledTime + after, action));

        internal static List<T> Live<T>() => objects.Where(o => o.live).SelectMany(o => o.components.OfType<T>()).ToList();

        static bool Running(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.live;

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, method.GetParameters().Length == 0 ? null : args);
        }

        // Awake on first activation, OnEnable on each; deactivation stops coroutines. Children
        // follow their parent's activity.
        internal static void Refresh(GameObject go)
        {
            bool now = !go.destroyed && go.activeInHierarchy;
            if (now == go.live) return;
            go.live = now;
            // Deactivation sends no OnDisable in this stub, unlike Unity, which calls it when an
            // object is deactivated.
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (now) Enable(b);
                else b.StopAllCoroutines();
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.gameObject.live || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.live) Send(b, "OnEnable");
        }

        internal static void Resume(Coroutine c)
        {
            if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            var wait = c.routine.Current;
            c.atEndOfFrame = wait is WaitForEndOfFrame;
            c.frame = c.atEndOfFrame && !pastEndOfFrame ? frame : frame + 1;
            c.until = wait is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void ResumeAll(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
                if (c.atEndOfFrame == endOfFrame && c.frame <= frame && Time.time >= c.until && coroutines.Contains(c)) Resume(c);
        }
    }
}
