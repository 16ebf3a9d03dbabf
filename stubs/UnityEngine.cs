// Stand-in for the Unity engine: not the engine, only the members that src/ and player/ call, doing what
// Unity does for those calls. Host is the stand-in's own door for the program that plays the engine's part:
// it runs the frames and unloads the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Host.Active<Object>().FirstOrDefault(type.IsInstanceOfType);

        public static void DontDestroyOnLoad(Object target) =>
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject()
        {
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public GameObject(string name) : this()
        {
            this.name = name;
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unity runs Awake inside AddComponent when the object is active. Here, Awake and Start
        /// wait for the next Host.Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // The object itself first, then its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                if (found != null) break;
                found = child.GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found == null && transform.parent is not null ? transform.parent.GetComponentInParent<T>() : found;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        /// <summary>
        /// This is a plain position of its own, so moving a parent leaves its children where they
        /// are. In Unity, children move with their parent.
        /// </summary>
        public Vector3 position { get; set; }

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public void Translate(Vector3 translation) => position += translation;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.now + time));
    }

    /// <summary>
    /// The engine's part that scripts never call: the host runs one frame at a time and unloads scenes.
    /// </summary>
    public static class Host
    {
        internal static double now;
        internal static readonly List<(MonoBehaviour target, string method, double due)> invokes =
            new List<(MonoBehaviour, string, double)>();

        // A snapshot, so that objects created or changed while it is walked don't upset the walk.
        internal static List<T> Active<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            // Every Awake of a frame runs before any Start, and Start before the first Update.
            foreach (var behaviour in Active<MonoBehaviour>().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (var behaviour in Active<MonoBehaviour>().Where(b => b.awoken && !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in Active<MonoBehaviour>().Where(b => b.started))
            {
                if (behaviour.gameObject.activeInHierarchy) Send(behaviour, "Update");
            }
            foreach (var invoke in invokes.Where(i => i.due <= now).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(invoke);
                Send(invoke.target, invoke.method);
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Destroys every object that DontDestroyOnLoad did not keep, with its components and pending invokes, and
        /// sends OnDestroy to each of its behaviours that awoke.
        /// </summary>
        public static void UnloadScene()
        {
            foreach (var gameObject in GameObject.all.ToList())
            {
                var root = gameObject.transform;
                while (root.parent is not null) root = root.parent;
                if (root.gameObject.kept) continue;
                gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => Send(b, "OnDestroy"));
                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
                GameObject.all.Remove(gameObject);
            }
            invokes.RemoveAll(i => i.target.destroyed);
        }

        // Messages are found by name whatever their access, on the class or a base class.
        static void Send(MonoBehaviour target, string methodName)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(target, null);
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float time => (float)Host.now;
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32,
        Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();

        /// <summary>Screen pixels; the host sets it.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool anyKey => held.Count > 0;

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);

        /// <summary>The host presses or releases a key or mouse button.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);

        public float this[int index] => index == 0 ? x : index == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    /// <summary>An orthographic camera looking along +z.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        /// <summary>
        /// A fixed 800 by 600 screen. In Unity these are read-only and follow the screen or the
        /// camera's render target.
        /// </summary>
        public int pixelWidth = 800, pixelHeight = 600;

        /// <summary>
        /// Returns the first active camera of any tag, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        float UnitsPerPixel => 2 * orthographicSize / pixelHeight;

        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(
            transform.position.x + (position.x - pixelWidth / 2f) * UnitsPerPixel,
            transform.position.y + (position.y - pixelHeight / 2f) * UnitsPerPixel,
            transform.position.z), new Vector3(0, 0, 1));

        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(
            (position.x - transform.position.x) / UnitsPerPixel + pixelWidth / 2f,
            (position.y - transform.position.y) / UnitsPerPixel + pixelHeight / 2f,
            position.z - transform.position.z);
    }

    public abstract class Collider : Component
    {
        internal abstract bool Hit(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 middle = transform.position + center;
            float near = 0, far = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float low = middle[axis] - size[axis] / 2, high = middle[axis] + size[axis] / 2;
                float origin = ray.origin[axis], direction = ray.direction[axis];
                if (direction == 0)
                {
                    if (origin < low || origin > high) near = float.PositiveInfinity;
                    continue;
                }
                float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            // A ray that starts inside the box hits it at distance 0 here. Unity's raycasts don't
            // detect a collider that the ray starts inside.
            return near <= far;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        // The nearest collider of an active object that the ray meets within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (var collider in Host.Active<Collider>())
            {
                if (collider.Hit(ray, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider is not null;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>min included, max excluded.</summary>
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>The folder the game runs from.</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>The stand-in's own: the last trigger set, for the host's screen.</summary>
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name) => lastTrigger = name;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>
        /// Adds the force straight to velocity at once, unlike Unity, which applies it in the
        /// physics step, scaled by mass and time. Nothing here moves the body by its velocity.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force;
    }

    public class AnimationClip : Object
    {
        public float length;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    // StoneScript names this namespace; nothing in it is called.
    public class UnityEvent
    {
    }
}
