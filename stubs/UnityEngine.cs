// Stand-in for the Unity engine: the part of its API that src/ calls, and a frame loop with scene
// loading that the host (example/) drives. No physics, rendering or input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: the scene build list with a builder for each scene, the
    /// current scene's objects, and one frame at a time.
    /// </summary>
    public static class Engine
    {
        public static List<(string name, Action build)> buildList = new List<(string, Action)>();
        public static string scene;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static float time;
        internal static int frame, pending = -1;
        internal static AsyncOperation loading;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            foreach (var b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray())
                if (b.isActiveAndEnabled)
                {
                    if (!b.started)
                    {
                        b.started = true;
                        b.Call("Start");
                    }
                    // FixedUpdate runs exactly once before each Update with the same deltaTime.
                    // Unity instead runs FixedUpdate on its own fixed timestep, zero or several
                    // times per frame.
                    b.Call("FixedUpdate");
                    b.Call("Update");
                }
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && r.frame < frame && time >= r.due && (r.wait == null || r.wait.isDone))
                {
                    if (r.method == null && r.Next())
                        continue;
                    routines.Remove(r);
                    if (r.method != null)
                        r.owner.Call(r.method);
                }
            if (loading != null)
            {
                // Progress climbs by a fixed 0.3 each frame, and the cap holds it at 0.9 while
                // allowSceneActivation is false. Unity reports the load's real progress instead.
                loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
                if (loading.progress >= 0.9f && loading.allowSceneActivation)
                {
                    loading.progress = 1;
                    loading.isDone = true;
                    pending = loading.scene;
                }
            }
            if (pending >= 0)
                Load(pending);
        }

        /// <summary>Drops the current scene's objects, Invokes and coroutines and builds scene index.</summary>
        public static void Load(int index)
        {
            pending = -1;
            loading = null;
            // Clearing the lists drops the old scene without calling OnDisable or OnDestroy on its
            // scripts. Unity calls both when a scene unloads.
            objects.Clear();
            routines.Clear();
            scene = buildList[index].name;
            Debug.Log("Scene " + scene);
            buildList[index].build();
            foreach (var o in objects.ToArray())
                Wake(o);
        }

        internal static void Wake(GameObject o)
        {
            if (!o.activeInHierarchy)
                return;
            foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToArray())
            {
                b.awake = true;
                b.Call("Awake");
                // OnEnable is called here even on a script whose enabled is false. Unity calls
                // Awake on such a script but calls OnEnable only once it is enabled.
                b.Call("OnEnable");
            }
            foreach (var child in o.transform.children.ToArray())
                Wake(child.gameObject);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
                methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            return m;
        }
    }

    /// <summary>A pending Invoke (method) or coroutine (steps), due at a scaled time.</summary>
    class Routine
    {
        public MonoBehaviour owner;
        public string method;
        public IEnumerator steps;
        public float due;
        public int frame;
        public AsyncOperation wait;

        public bool Next()
        {
            if (!steps.MoveNext())
                return false;
            due = Engine.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
            wait = steps.Current as AsyncOperation;
            frame = Engine.frame;
            return true;
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a null reference converts to false. Unity's operator also gives false for a
        /// destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Deactivating calls no OnDisable, and reactivating already-woken scripts calls no
            // OnEnable again. Unity calls OnDisable and OnEnable on each change.
            activeSelf = value;
            if (value)
                Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls method, public or not, on each MonoBehaviour of an active object.</summary>
        public void SendMessage(string method, object value = null)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                received |= b.Call(method, value);
            if (!received)
                Debug.Log("SendMessage " + method + " has no receiver!");
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name => gameObject.name;

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position is stored on its own and does not move with the parent. In Unity a child's
        /// world position follows its parent.
        /// </summary>
        public Vector3 position, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Turns to face target: yaw about y, then pitch about x.</summary>
        public void LookAt(Transform target)
        {
            float x = target.position.x - position.x, y = target.position.y - position.y, z = target.position.z - position.z;
            float yaw = MathF.Atan2(x, z) / 2, pitch = -MathF.Atan2(y, MathF.Sqrt(x * x + z * z)) / 2;
            rotation = new Quaternion(MathF.Cos(yaw) * MathF.Sin(pitch), MathF.Sin(yaw) * MathF.Cos(pitch),
                -MathF.Sin(yaw) * MathF.Sin(pitch), MathF.Cos(yaw) * MathF.Cos(pitch));
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;

        /// <summary>Turning a woken script on or off calls its OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value != isEnabled && this is MonoBehaviour { awake: true } script && gameObject.activeInHierarchy)
                    script.Call(value ? "OnEnable" : "OnDisable");
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        /// <summary>Calls a script's method by name; an exception is logged, as the engine's console would.</summary>
        internal bool Call(string method, object value = null)
        {
            var m = Engine.Method(GetType(), method);
            if (m == null)
                return false;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
            return true;
        }

        public void Invoke(string method, float time) =>
            Engine.routines.Add(new Routine { owner = this, method = method, due = Engine.time + time, frame = Engine.frame });

        public void CancelInvoke(string method) => Engine.routines.RemoveAll(r => r.owner == this && r.method == method);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, steps = routine };
            if (r.Next())
                Engine.routines.Add(r);
            return new Coroutine();
        }
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone, allowSceneActivation = true;
        internal int scene;
    }

    public class HideInInspectorAttribute : Attribute { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws when min is greater than max, whereas Unity's Mathf.Clamp returns a
        /// value without throwing.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Floor(float f) => MathF.Floor(f);
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { Android, WindowsEditor }

    public static class Application
    {
        public static RuntimePlatform platform;
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static AsyncOperation LoadLevelAsync(string name) => SceneManager.LoadSceneAsync(name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Nothing plays here, while Unity plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider { }

    public enum RigidbodyInterpolation { None, Interpolate }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
    }

    public class Collision
    {
        public readonly GameObject gameObject;
        public Collision(GameObject hit) { gameObject = hit; }
        public Transform transform => gameObject.transform;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int index) => Engine.pending = index;

        public static AsyncOperation LoadSceneAsync(string name) =>
            Engine.loading = new AsyncOperation { scene = Engine.buildList.FindIndex(s => s.name == name) };
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T>
    {
        Action<T> listeners;
        public void AddListener(Action<T> call) => listeners += call;
        public void RemoveListener(Action<T> call) => listeners -= call;
        public void Invoke(T value) => listeners?.Invoke(value);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Slider : Component
    {
        public float value;
    }
}
