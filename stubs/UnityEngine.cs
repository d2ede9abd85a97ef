// Stand-in for the Unity engine, which can't run here and no registry serves: the members that the
// game's scripts call, and a plain player loop (Engine) that the host in example/ drives. Nothing is
// rendered, heard or simulated; what the scripts set is kept, so the host can show it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Only a GameObject can be destroyed here, and at once: it leaves Engine.objects
            // immediately, and a component fails the cast. Unity also destroys components and
            // defers destruction until after the current Update loop.
            var gameObject = (GameObject)obj;
            gameObject.destroyed = true;
            Engine.objects.Remove(gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, object value)
        {
            // A message with no method to receive it is dropped silently, unlike Unity's default,
            // which logs an error.
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(script, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// An unknown tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class Transform : Component
    {
        /// <summary>
        /// Each position stands alone: moving a parent leaves its children where they are, unlike
        /// Unity, where children move with their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent { get; private set; }
        readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float radians = angle * Mathf.Deg2Rad, cos = MathF.Cos(radians), sin = MathF.Sin(radians);
            Vector3 k = axis * (1 / axis.magnitude), v = position - point;
            var cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            position = point + v * cos + cross * sin + k * ((k.x * v.x + k.y * v.y + k.z * v.z) * (1 - cos));
            rotation.eulerAngles = rotation.eulerAngles + k * angle;
        }

        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            rotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
        }

        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    /// <summary>
    /// Kept as Euler angles, as nothing renders here.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// Angles are kept as given, not wrapped into 0 to 360 as Unity's eulerAngles reads them.
        /// </summary>
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Collider : Component { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("sound: " + clip.name);
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public enum PlayMode { StopAll }

    public class Animation : Behaviour
    {
        public string clip;
        public void Play(string animation, PlayMode mode) => clip = animation;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the run, unlike Unity's PlayerPrefs, which are saved to
        /// disk.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static float Max(float a, float b) => MathF.Max(a, b);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open: " + url);
    }

    public class HideInInspector : Attribute { }

    /// <summary>
    /// The engine player's loop: the host builds scene n's objects through build, then runs frames.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour script, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int pending = -1;
        public static Action<int> build;
        public static int scene { get; private set; }

        public static void Load(int n)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            invokes.Clear();
            pending = -1;
            scene = n;
            build(n);
            Awake();
        }

        /// <summary>
        /// Runs one frame of the given length; true when it ended by loading a scene.
        /// </summary>
        public static bool Frame(float length)
        {
            Time.deltaTime = length * Time.timeScale;
            Time.time += Time.deltaTime;
            var scripts = Awake();
            foreach (var script in scripts.Where(s => Running(s) && !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (var script in scripts.Where(s => Running(s) && s.started))
                Call(script, "Update");
            foreach (var invoke in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.script.gameObject.destroyed)
                    Call(invoke.script, invoke.method);
            }
            if (pending < 0)
                return false;
            Load(pending);
            return true;
        }

        static List<MonoBehaviour> Awake()
        {
            var scripts = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                Call(script, "Awake");
            }
            return scripts;
        }

        static bool Running(MonoBehaviour script) => script.enabled && script.gameObject.activeInHierarchy;

        internal static void Call(MonoBehaviour script, string method, params object[] args)
        {
            try
            {
                script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
    }
}
