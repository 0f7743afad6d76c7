// A stand-in for the Unity engine, not Unity itself: objects, components, the frame loop, coroutines,
// messages, input, the physics ray and scenes, only as far as src/, example/ and tests/ call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool Dead => destroyed;
        public int GetInstanceID() => id;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.destroyQueue.Add(obj);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
            => Engine.Instantiate(original, position, rotation);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.Dead;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A prefab stays outside the scene: never updated, never found by name.</summary>
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!prefab) Engine.roots.Add(this);
        }

        /// <summary>
        /// Deactivating sends no OnDisable here, and the object's coroutines stop only at the next
        /// Step; Unity sends OnDisable and stops them at once.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value && activeInHierarchy && Engine.InScene(this) && !Engine.building) Engine.Activate(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// A method that no behaviour defines is silently ignored here, whereas Unity's SendMessage
        /// logs a no-receiver error by default.
        /// </summary>
        public void SendMessage(string method)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, method);
        }

        /// <summary>The first active object of the running scene with this name, at any depth.</summary>
        public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Dead => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>()
            => Engine.Walk(gameObject, true).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        internal Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // Only the parent's position is added; unlike Unity, the parent's rotation and scale
            // play no part in the world position.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches only a direct child by exact name; Unity's Transform.Find also accepts a
        /// slash-separated path to deeper children.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                if (ReferenceEquals(parentTransform, null)) Engine.roots.Remove(gameObject);
                else parentTransform.children.Remove(this);
                parentTransform = value;
                if (ReferenceEquals(value, null)) Engine.roots.Add(gameObject);
                else value.children.Add(this);
                position = world;
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: switching it sends neither OnEnable nor OnDisable, unlike Unity's enabled
        /// property, which does.
        /// </summary>
        public bool enabled = true;
        internal bool awoken, started;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        /// <summary>Stops only that very enumerator, as in Unity.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines.Where(c => c.routine == routine).ToList()) Engine.Stop(c);
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this).ToList()) Engine.Stop(c);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The stand-in's own host side, which Unity keeps inside the player: the running scene, the frame
    /// loop and the input of one frame. example/ and tests/ drive it; src/ never calls it.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static double time;
        internal static bool building;
        internal static string pendingScene;

        /// <summary>Set by Application.Quit: the host ends its loop and broadcasts OnApplicationQuit.</summary>
        public static bool Quitting;

        /// <summary>Active objects of the running scene, depth first.</summary>
        public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(r => Walk(r, true));

        internal static IEnumerable<GameObject> Walk(GameObject g, bool activeOnly)
        {
            if (activeOnly && !g.activeSelf) yield break;
            yield return g;
            foreach (var c in g.transform.children)
                foreach (var d in Walk(c.gameObject, activeOnly)) yield return d;
        }

        /// <summary>A snapshot, so that the messages sent to them may change the scene.</summary>
        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects)
            => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static bool InScene(GameObject g)
        {
            var t = g.transform;
            while (!ReferenceEquals(t.parent, null)) t = t.parent;
            return roots.Contains(t.gameObject);
        }

        /// <summary>Awake the first time an object is active (also for a disabled behaviour), then OnEnable.</summary>
        internal static void Activate(GameObject g)
        {
            foreach (var b in Behaviours(Walk(g, true)))
            {
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b.enabled) Send(b, "OnEnable");
            }
        }

        /// <summary>Calls a message by name whatever its access; an exception is logged, as Unity does.</summary>
        public static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(b, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        /// <summary>Sends a message to every behaviour on an active object, as Unity sends OnApplicationPause.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Behaviours(Objects())) Send(b, message, args);
        }

        /// <summary>
        /// One frame of dt seconds of game time: Start, the frame's UI input, Update, coroutines, then pending
        /// Destroys and scene loads.
        /// </summary>
        public static void Step(float dt, Action input = null)
        {
            Time.deltaTime = dt;
            time += dt;
            var behaviours = Behaviours(Objects());
            foreach (var b in behaviours)
                if (b.enabled && !b.started && b.gameObject.activeInHierarchy && b) { b.started = true; Send(b, "Start"); }
            input?.Invoke();
            foreach (var b in behaviours)
                if (b.enabled && b.started && b.gameObject.activeInHierarchy && b) Send(b, "Update");
            // A coroutine started earlier in this frame that yielded null or zero seconds is
            // advanced again in the same frame; Unity resumes it only on the next frame.
            foreach (var c in coroutines.ToList())
            {
                if (c.stopped) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) Stop(c);
                else if (time >= c.resumeAt - 1e-6) Advance(c);
            }
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var g in list) Remove(g);
            }
            if (pendingScene != null) LoadPending();
        }

        /// <summary>A mouse click at screen point (x, y) during one frame.</summary>
        public static void Click(float x, float y, float dt)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.down = true;
            Step(dt);
            Input.down = false;
        }

        /// <summary>A click on the UI button of the named object during one frame; the reason when refused.</summary>
        public static string Press(string name, float dt)
        {
            var button = GameObject.Find(name)?.GetComponent<Button>();
            if (button == null) return $"no button \"{name}\" on the screen";
            for (var t = button.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && (!group.interactable || !group.blocksRaycasts)) return $"\"{name}\" takes no press now";
            }
            Input.down = EventSystem.pointerOverUI = true;
            Step(dt, button.onClick.Invoke);
            Input.down = EventSystem.pointerOverUI = false;
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); more = false; }
            if (!more) Stop(c);
            else c.resumeAt = time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        internal static void Stop(Coroutine c)
        {
            c.stopped = true;
            coroutines.Remove(c);
        }

        static void Remove(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var o in Walk(g, false).ToList()) o.destroyed = true;
            if (ReferenceEquals(g.transform.parent, null)) roots.Remove(g);
            else g.transform.parent.children.Remove(g.transform);
        }

        static void LoadPending()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var r in roots.ToList()) Remove(r);
            coroutines.Clear();
            building = true;
            SceneManager.Build(name);
            building = false;
            foreach (var r in roots.ToList()) if (r.activeSelf) Activate(r);
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map)
            {
                if (!(pair.Key is Component from) || from is Transform) continue;
                // Every instance field is copied, private non-serialized ones included; Unity's
                // Instantiate copies only serialized fields.
                for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = f.GetValue(from);
                        if (value is Object o && map.TryGetValue(o, out var inCopy)) value = inCopy;
                        f.SetValue(pair.Value, value);
                    }
                if (pair.Value is Behaviour b) b.awoken = b.started = false;
            }
            roots.Add(copy);
            if (copy.activeSelf) Activate(copy);
            return copy;
        }

        static GameObject Clone(GameObject g, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(g.name, true) { tag = g.tag };
            copy.SetActive(g.activeSelf);
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.rotation = g.transform.rotation;
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (var c in g.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (var child in g.transform.children)
            {
                var local = child.localPosition;
                var part = Clone(child.gameObject, map).transform;
                part.parent = copy.transform;
                part.localPosition = local;
            }
            return copy;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
    }

    public static class Input
    {
        internal static bool down;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Any button other than 0 always reads false here, whereas Unity reports the right and
        /// middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    public static class Application
    {
        /// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Comes from an environment variable or from a folder under local application
                // data, created on every read; Unity gives a fixed folder per platform.
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                    ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "stones");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Engine.Quitting = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
