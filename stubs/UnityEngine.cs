// Stand-in for the Unity engine (namespace UnityEngine): only the members the game's scripts call, plus
// Engine, the few calls the host part (example/) needs to lay out scenes and step the frames.
// Nothing is drawn: the host prints the screen. Frames are simulated with a fixed Time.deltaTime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator body, string name)> routines = new List<(MonoBehaviour, IEnumerator, string)>();
        internal static readonly List<(GameObject target, float due)> destroys = new List<(GameObject, float)>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        internal static int frame, loadFrame;
        internal static string pending;
        public static string scene { get; private set; }
        public static bool quit;

        // A new run: no objects, no PlayerPrefs, time 0, the first scene loaded.
        public static void Start(string first)
        {
            objects.Clear();
            routines.Clear();
            destroys.Clear();
            keys.Clear();
            prefs.Clear();
            frame = 0;
            quit = false;
            Load(first);
        }

        // Input.GetKeyDown(key) is true in the next frame.
        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }

        public static void Step()
        {
            frame++;
            List<MonoBehaviour> behaviours = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            // Unity calls Start on a disabled script only once it is enabled; this stub calls
            // Start on every new script at its first Step, enabled or not.
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.enabled))
            {
                Call(b, "Update");
            }
            foreach (var r in routines.ToList())
            {
                bool alive = r.owner.alive;
                // A yielded WWW holds its coroutine until the request is done.
                if (alive && r.body.Current is WWW www && !www.Wait())
                {
                    continue;
                }
                if (!alive || !r.body.MoveNext())
                {
                    routines.Remove(r);
                }
            }
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(d);
                foreach (GameObject g in d.target.Tree().ToList())
                {
                    objects.Remove(g);
                }
            }
            keys.Clear();
            if (pending != null)
            {
                Load(pending);
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        static void Load(string name)
        {
            objects.RemoveAll(g => !g.keep);
            pending = null;
            loadFrame = frame;
            scene = name;
            scenes[name]();
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        // As in Unity, an object compares equal to null once it is destroyed or dropped by a level load.
        internal virtual bool alive => true;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || !a.alive) && (b is null || !b.alive);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        // Only prefabs from Resources.Load are instantiated: the host builds a fresh copy.
        public static Object Instantiate(Object original)
        {
            return ((Prefab)original).build();
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // Unity accepts any Object here, destroying a component alone; this stub casts to
            // GameObject, so passing a component throws InvalidCastException.
            Engine.destroys.Add(((GameObject)obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Unity takes a component here too, keeping its object, and works only on root
            // objects; this stub casts to GameObject, so a component throws, and it also marks the
            // tree of a child object.
            foreach (GameObject g in ((GameObject)target).Tree())
            {
                g.keep = true;
            }
        }
    }

    class Prefab : Object
    {
        internal Func<GameObject> build;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public Transform transform { get; }

        internal override bool alive => Engine.objects.Contains(this);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake as a component is added; this stub never calls Awake, only Start
            // and Update from Engine.Step.
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        internal IEnumerable<GameObject> Tree()
        {
            return transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool alive => gameObject.alive;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        public Vector3 localPosition, localScale, localEulerAngles;

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Run(routine, null);
        }

        public void StartCoroutine(string methodName, object value = null)
        {
            Run((IEnumerator)GetType().GetMethod(methodName).Invoke(this, value == null ? null : new[] { value }), methodName);
        }

        // Runs the body up to its first yield now, the rest on later frames.
        void Run(IEnumerator routine, string name)
        {
            if (routine.MoveNext())
            {
                Engine.routines.Add((this, routine, name));
            }
        }

        // As in Unity, this stops only the coroutines started by that method name.
        public void StopCoroutine(string methodName)
        {
            Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this) && r.name == methodName);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Time
    {
        public static float deltaTime => 0.1f;
        public static float time => Engine.frame * deltaTime;
        public static float timeSinceLevelLoad => (Engine.frame - Engine.loadFrame) * deltaTime;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Application
    {
        // Unity loads the level at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.pending = name;
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.quit = true;
        }

        public static void OpenURL(string url)
        {
            // Unity opens the address; this stub only prints it.
            Console.WriteLine("Application.OpenURL " + url);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps PlayerPrefs on disk across runs; here they live in memory and Engine.Start
        /// clears them.
        /// </summary>
        public static int GetInt(string key) => Engine.prefs.TryGetValue(key, out object v) ? (int)v : 0;
        public static void SetInt(string key, int value) => Engine.prefs[key] = value;
        public static string GetString(string key) => Engine.prefs.TryGetValue(key, out object v) ? (string)v : "";
        public static void SetString(string key, string value) => Engine.prefs[key] = value;
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        // Prefabs come from the host; the picture art is missing, so a sprite is a blank placeholder.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Engine.prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                return new Prefab { name = path, build = build };
            }
            return systemTypeInstance == typeof(Sprite) ? new Sprite { name = path } : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static int _seed;
        private static System.Random random = new System.Random();

        public static int seed
        {
            get => _seed;
            set
            {
                _seed = value;
                random = new System.Random(value);
            }
        }

        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Unity's float Range can return max; NextDouble stays below 1, so this one never does.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
    }

    // The sound device: prints what it plays unless muted.
    public class AudioSource : Behaviour
    {
        public bool mute, loop;
        public AudioClip clip;

        public void PlayOneShot(AudioClip sound) => Print(sound.name);
        public void Play() => Print(clip.name + (loop ? " (loop)" : ""));
        public void Stop() => Print("stop");

        void Print(string what)
        {
            if (!mute)
            {
                Console.WriteLine(name + ": " + what);
            }
        }
    }

    // A real HTTP GET; the standard http_proxy setting applies.
    public class WWW : IDisposable
    {
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly Task request;
        public string text { get; private set; } = "";
        public string error { get; private set; }

        public WWW(string url)
        {
            request = Get(url);
        }

        async Task Get(string url)
        {
            try
            {
                using HttpClient client = new HttpClient();
                HttpResponseMessage response = await client.GetAsync(url, cancel.Token);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        // Waits at most one frame's time for the request; true when it is done.
        internal bool Wait() => request.Wait(TimeSpan.FromSeconds(Time.deltaTime));

        public void Dispose() => cancel.Cancel();
    }
}
