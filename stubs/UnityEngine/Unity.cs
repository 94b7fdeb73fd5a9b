// Stands in for Unity (UnityEngine), which can't be had here: objects, the player loop, plain 2D physics,
// input set by the host, PlayerPrefs in memory and scenes, only as far as the game's scripts call them.
// There is no renderer and no audio device: a played sound prints a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        /// <summary>
        /// Copies only the original's components after its Transform, each as a shallow memberwise
        /// clone, so references to other objects keep pointing at the originals. Unity also clones
        /// the children, remaps references inside the copied hierarchy and calls Awake and OnEnable
        /// on the clone, which this stub doesn't.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            foreach (Component component in original.components.Skip(1))
            {
                Component copy = component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.parent = parent;
            return clone;
        }

        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>A prefab stays out of the scene and never runs.</summary>
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!prefab)
                Engine.Objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// Sends OnEnable only to this object's own scripts, even under an inactive parent, and
        /// never sends OnDisable. Unity sends OnDisable on deactivation and sends OnEnable to the
        /// children too, when they become active in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            bool enabling = value && !activeSelf;
            activeSelf = value;
            if (enabling)
                SendMessage("OnEnable");
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>Calls the named method, private ones too, on each script of the object.</summary>
        public void SendMessage(string methodName, params object[] args)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
                script.Call(methodName, args);
        }
    }

    public class Component : Object
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }

        internal void Call(string methodName, params object[] args)
        {
            var key = (GetType(), methodName, args.Length);
            if (!Methods.TryGetValue(key, out MethodInfo method))
                Methods[key] = method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            method?.Invoke(this, args);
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
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step())
                Engine.Coroutines.Add(coroutine);
        }
    }

    class Coroutine
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public float wait;

        public bool Step()
        {
            if (!routine.MoveNext())
                return false;
            wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0;
            return true;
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

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 worldPosition;
        public Quaternion rotation;
        public Vector3 eulerAngles;

        /// <summary>Children keep their place beside the parent when it moves.</summary>
        public Vector3 position
        {
            get => worldPosition;
            set
            {
                foreach (Transform child in children)
                    child.position += value - worldPosition;
                worldPosition = value;
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    /// <summary>The player loop, one frame at a time, and the physics.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void Frame(float seconds = 1 / 60f)
        {
            Time.deltaTime = seconds * Time.timeScale;
            StartScripts();
            Physics();
            foreach (MonoBehaviour script in Live<MonoBehaviour>().ToList())
                if (script.enabled && script.gameObject.activeInHierarchy)
                    script.Call("Update");
            foreach (Coroutine coroutine in Coroutines.ToList())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy || (coroutine.wait -= Time.deltaTime) <= 0 && !coroutine.Step())
                    Coroutines.Remove(coroutine);
            }
            Objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>Start, once, before a script's first Update.</summary>
        internal static void StartScripts()
        {
            List<MonoBehaviour> starting;
            while ((starting = Live<MonoBehaviour>().Where(s => !s.started && s.enabled).ToList()).Count > 0)
                foreach (MonoBehaviour script in starting)
                {
                    script.started = true;
                    script.Call("Start");
                }
        }

        public static void Clear()
        {
            Objects.Clear();
            Coroutines.Clear();
            touching.Clear();
        }

        internal static IEnumerable<T> Live<T>()
        {
            return Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
        }

        /// <summary>Dynamic bodies fall and move; two colliders that begin to overlap each get OnTriggerEnter2D.</summary>
        static void Physics()
        {
            // Bodies move once per rendered frame, not in Unity's fixed steps. Every overlap
            // counts as a trigger and nothing stops bodies from passing through each other,
            // whereas Unity sends OnTriggerEnter2D only when a collider is a trigger and otherwise
            // resolves the collision.
            foreach (Rigidbody2D body in Live<Rigidbody2D>().Where(b => b.bodyType == RigidbodyType2D.Dynamic))
            {
                body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            List<BoxCollider2D> colliders = Live<BoxCollider2D>().Where(c => c.enabled).ToList();
            bool[] dynamic = colliders.Select(c => c.Dynamic).ToArray();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((dynamic[i] || dynamic[j]) && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            foreach ((BoxCollider2D a, BoxCollider2D b) in now.Except(touching).ToList())
            {
                a.gameObject.SendMessage("OnTriggerEnter2D", b);
                b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
            touching = now;
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Static
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float gravityScale = 1;

        /// <summary>Mass 1, over one of Unity's fixed steps of 0.02 s.</summary>
        public void AddForce(Vector2 force)
        {
            velocity += force * 0.02f;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        internal bool Dynamic => GetComponent<Rigidbody2D>()?.bodyType == RigidbodyType2D.Dynamic;

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Picks the first live Camera whatever its tag; Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (point.x / Screen.width - 0.5f) * width, center.y + (point.y / Screen.height - 0.5f) * height, center.z + point.z);
        }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public enum KeyCode
    {
        A,
        D,
        LeftArrow,
        RightArrow
    }

    public class Gyroscope
    {
        public bool enabled;
    }

    public static class Input
    {
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        public static Vector3 acceleration, mousePosition;
        public static readonly Gyroscope gyro = new Gyroscope();

        public static bool GetKey(KeyCode key)
        {
            return HeldKeys.Contains(key);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so every run repeats the same sequence until InitState is called. Unity
        /// seeds its generator differently on each start.
        /// </summary>
        static System.Random random = new System.Random(0);

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key) => Get(key, "");
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
        }

        static T Get<T>(string key, T missing)
        {
            return values.TryGetValue(key, out object value) && value is T found ? found : missing;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class Sprite
    {
        public readonly string name;

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class AudioClip
    {
        public readonly string name;

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            Console.WriteLine("sound: " + clip.name + " at volume " + volume.ToString("0.##", CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Keeps its bools; there is no animation.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Builds the scene; the host registers it.</summary>
        public static Action Builder;
        static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>Destroys the scene's objects, builds the scene again and starts it; static fields keep their values.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Clear();
            active = sceneBuildIndex;
            Builder();
            Engine.StartScripts();
        }
    }
}
