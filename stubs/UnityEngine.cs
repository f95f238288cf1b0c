/*
 * Stand-in for the Unity engine (UnityEngine), which does not run here: a small object model with
 * only the parts of the engine that this project calls. GameObjects hold components in a Transform
 * hierarchy, and Engine plays the engine's player loop: Awake when an object first becomes active,
 * Start before the first Update, Update every frame, Invoke timers and scaled time. No rendering,
 * physics or input; the host (example/) builds the scene and calls Engine.Frame.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the part of the Unity engine this UI code calls, holding state without drawing it.
    /// GameObjects own components in a Transform tree, Awake runs once an object is first active,
    /// and Engine.Frame ticks enabled behaviours (Start before the first Update) and then fires due
    /// Invoke timers on scaled time. Sprites are read from PNG headers, and PlayerPrefs live in a
    /// tab-separated text file.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool _destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj._destroyed;
        }

        /// <summary>
        /// Clones the whole hierarchy under parent. Fields of the copied components that point into
        /// the original hierarchy are pointed at the matching copies, as the engine does.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(original, map);
            clone.transform.SetParent(parent);
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var copy))
                        {
                            field.SetValue(component, copy);
                        }
                    }
                }
            }
            if (clone.activeInHierarchy)
            {
                Engine.Awaken(clone);
            }
            return clone;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, where Unity appends "(Clone)" to it.
            var copy = new GameObject(original.name, null) { _activeSelf = original._activeSelf };
            map[original] = copy;
            foreach (var component in original._components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                clone.OnCloned();
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform._children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Destroys a GameObject with its children at once, calling OnDestroy on awoken scripts.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Unlike Unity, which destroys objects at the end of the current frame, this marks
            // everything below obj destroyed, unregisters it and detaches it before returning.
            foreach (var go in obj.Tree())
            {
                go._destroyed = true;
                Engine._objects.Remove(go);
                foreach (var component in go._components)
                {
                    component._destroyed = true;
                    Engine._behaviours.Remove(component as Behaviour);
                    if (component is MonoBehaviour { _awoken: true } script)
                    {
                        script.Call("OnDestroy");
                    }
                }
            }
            obj.transform.SetParent(null);
        }

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            return Engine._objects.SelectMany(go => go._components)
                .FirstOrDefault(c => type.IsInstanceOfType(c) && (includeInactive || c.gameObject.activeInHierarchy));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;

        public Transform transform { get; private set; }

        /// <summary>
        /// A GameObject made here starts with a RectTransform, where Unity gives it a plain
        /// Transform.
        /// </summary>
        public GameObject(string name = "GameObject") : this(name, new RectTransform())
        {
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            Engine._objects.Add(this);
            if (transform != null)
            {
                Attach(transform);
            }
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Activation only runs Awake. Unity would also call OnEnable, and OnDisable when an
            // object goes inactive, but this stub calls neither.
            _activeSelf = value;
            if (activeInHierarchy)
            {
                Engine.Awaken(this);
            }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
            transform ??= component as Transform;
            if (component is Behaviour behaviour)
            {
                Engine._behaviours.Add(behaviour);
            }
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (activeInHierarchy)
            {
                Engine.Awaken(this);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>
        /// A message that no script receives is silently ignored here, while Unity's default logs
        /// an error.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var script in _components.OfType<MonoBehaviour>().ToList())
            {
                script.Call(methodName);
            }
        }

        /// <summary>This object and every object below it, parents first.</summary>
        internal List<GameObject> Tree()
        {
            var list = new List<GameObject> { this };
            foreach (var child in transform._children)
            {
                list.AddRange(child.gameObject.Tree());
            }
            return list;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void OnCloned()
        {
        }
    }

    public class Transform : Component
    {
        internal List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        public int childCount => _children.Count;

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>
        /// Only the parent link changes and localPosition stays as it was. Unity's one-argument
        /// SetParent instead keeps the world position and adjusts the local one.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?._children.Remove(this);
            parent = newParent;
            newParent?._children.Add(this);
        }

        internal override void OnCloned()
        {
            _children = new List<Transform>();
            parent = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && !_destroyed && gameObject.activeInHierarchy;

        internal virtual void Tick()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool _awoken;
        private bool _started;

        /// <summary>Calls this script's method of that name with no arguments, if it has one.</summary>
        internal void Call(string methodName)
        {
            var key = (GetType(), methodName);
            if (!_methods.TryGetValue(key, out var method))
            {
                _methods[key] = method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine._invokes.Add((this, methodName, Time.time + time));
        }

        internal override void Tick()
        {
            if (!_awoken)
            {
                return;
            }
            if (!_started)
            {
                _started = true;
                Call("Start");
            }
            Call("Update");
        }

        internal override void OnCloned()
        {
            _awoken = false;
            _started = false;
        }
    }

    /// <summary>
    /// Plays one clip of ClipLength seconds once it is enabled, and when the clip ends sends its
    /// animation event to the scripts on the same object.
    /// </summary>
    public class Animator : Behaviour
    {
        public float ClipLength = 1f;
        public string EventName = "PlayAnimEnd";
        private float _time;

        internal override void Tick()
        {
            var before = _time;
            _time += Time.deltaTime;
            if (before < ClipLength && _time >= ClipLength)
            {
                gameObject.SendMessage(EventName);
            }
        }
    }

    /// <summary>
    /// The host's side of the engine: the player loop, which the host program drives frame by frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        internal static readonly List<(MonoBehaviour Target, string Method, float Time)> _invokes = new List<(MonoBehaviour, string, float)>();

        public static IEnumerable<GameObject> Roots => _objects.Where(go => go.transform.parent == null).ToList();

        /// <summary>Runs Awake once on each script below root whose object is active.</summary>
        internal static void Awaken(GameObject root)
        {
            foreach (var script in root.Tree().SelectMany(go => go._components).OfType<MonoBehaviour>().ToList())
            {
                if (!script._awoken && script.gameObject.activeInHierarchy)
                {
                    script._awoken = true;
                    script.Call("Awake");
                }
            }
        }

        /// <summary>Advances time by deltaTime seconds (scaled by Time.timeScale) and runs one frame.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var behaviour in _behaviours.ToList())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.Tick();
                }
            }
            foreach (var invoke in _invokes.Where(i => i.Time <= Time.time).ToList())
            {
                _invokes.Remove(invoke);
                if (invoke.Target)
                {
                    invoke.Target.Call(invoke.Method);
                }
            }
        }

        /// <summary>Unloads the scene: destroys every object and restarts the clock.</summary>
        public static void Reset()
        {
            foreach (var root in Roots)
            {
                Object.Destroy(root);
            }
            _invokes.Clear();
            Time.time = 0;
            Time.timeScale = 1;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public static Color white => new Color(1, 1, 1);

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>An int from min up to but not including max.</summary>
        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>The device's screen in pixels, which the host may set.</summary>
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Application
    {
        /// <summary>
        /// Only logs the URL, where Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public class Sprite : Object
    {
        internal Vector2 _size;
    }

    /// <summary>Loads sprites from the PNG files under Resources/ beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (typeof(T) != typeof(Sprite) || !File.Exists(file))
            {
                return null;
            }
            // A PNG file keeps its width and height, big-endian, at bytes 16 and 20.
            var header = File.ReadAllBytes(file).AsSpan();
            var size = new Vector2(BinaryPrimitives.ReadInt32BigEndian(header[16..]), BinaryPrimitives.ReadInt32BigEndian(header[20..]));
            return new Sprite { name = path, _size = size } as T;
        }
    }

    /// <summary>Saved settings, written to FilePath on every change.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, string> _values;
        private static string _loadedPath;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_loadedPath != FilePath)
                {
                    _loadedPath = FilePath;
                    _values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        /// <summary>
        /// Parses whatever string is stored, so values saved with SetString, as the tests do, read
        /// back as ints. Unity keeps int and string entries apart and would return the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    /// <summary>Android's Java bridge; there is no Java side here, so calls are only logged.</summary>
    public class AndroidJavaClass
    {
        private readonly string _className;

        public AndroidJavaClass(string className)
        {
            _className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("Java " + _className + "." + methodName);
        }
    }
}
