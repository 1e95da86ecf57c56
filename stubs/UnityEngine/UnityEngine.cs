// Stand-in for the Unity engine (UnityEngine), which is not available outside the Unity editor and
// player. It gives the project's code the engine types it uses: objects, game objects, components,
// transforms, coroutines and the few engine services called. The engine's frame loop is Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        internal bool destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            var gameObject = original as GameObject;
            if (gameObject == null)
            {
                throw new NotSupportedException("The stand-in instantiates game objects only");
            }
            // The clone is a bare game object holding only a transform; Unity copies the
            // original's components and children.
            return new GameObject(gameObject.name + "(Clone)") as T;
        }

        /// <summary>
        /// Destroys at once; Unity waits for the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unlike Unity, a destroyed object does not compare equal to null here, because == is
            // not overloaded, so the destroyed flag is checked.
            if (obj == null || obj.destroyed)
            {
                return;
            }
            obj.destroyed = true;
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed()
        {
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (inScene)
            {
                scene = SceneManager.GetActiveScene();
                Engine.gameObjects.Add(this);
            }
        }

        public Transform transform { get; private set; }

        public Scene scene { get; internal set; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            // Only Awake is sent; Unity also calls OnEnable and, before the first Update, Start,
            // which nothing in this stub ever sends.
            Engine.SendMessage(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            var component = GetComponent<T>();
            if (component != null)
            {
                return component;
            }
            return transform.children.Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public static GameObject Find(string name)
        {
            return Engine.gameObjects.FirstOrDefault(gameObject => gameObject.name == name);
        }

        internal IEnumerable<Component> Components
        {
            get { return components; }
        }

        internal void Remove(Component component)
        {
            components.Remove(component);
        }

        internal override void OnDestroyed()
        {
            foreach (var child in transform.children.ToList())
            {
                Destroy(child.gameObject);
            }
            foreach (var component in components.ToList())
            {
                Destroy(component);
            }
            transform.SetParent(null);
            Engine.gameObjects.Remove(this);
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (var current = transform; current != null; current = current.parent)
            {
                var component = current.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default(T);
        }

        internal override void OnDestroyed()
        {
            Engine.SendMessage(this, "OnDestroy");
            gameObject.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.done)
            {
                Engine.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            // World position is just the sum of local positions; Unity also applies the parents'
            // rotation and scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object waitFor;
        private int steppedFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Finished
        {
            get { return done || owner.destroyed; }
        }

        internal bool Ready
        {
            get
            {
                if (!(waitFor is WaitForEndOfFrame) && steppedFrame >= Engine.frameCount)
                {
                    return false;
                }
                var custom = waitFor as CustomYieldInstruction;
                var nested = waitFor as Coroutine;
                return (custom == null || !custom.keepWaiting) && (nested == null || nested.Finished);
            }
        }

        internal void Step()
        {
            steppedFrame = Engine.frameCount;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            waitFor = routine.Current;
            var nested = waitFor as IEnumerator;
            if (nested != null)
            {
                waitFor = owner.StartCoroutine(nested);
            }
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float waitUntil;

        public WaitForSecondsRealtime(float time)
        {
            waitUntil = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < waitUntil; }
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        public static int frameCount
        {
            get { return Engine.frameCount; }
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble stays below 1, so maxInclusive itself is never returned, unlike Unity,
            // where the float range includes it.
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        private static void Write(object message, LogType type)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLogMessage(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity hands it to the platform to open.
            Debug.Log("Application.OpenURL " + url);
        }

        internal static void RaiseLogMessage(string condition, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null) handler(condition, string.Empty, type);
        }
    }

    /// <summary>
    /// Kept in memory: there is no device storage behind it.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : string.Empty;
        }
    }

    /// <summary>
    /// The game's art is not here: every asset loads as a blank placeholder game object.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            // Never gives null, even for a path with no asset, unlike Unity.
            return new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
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
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.name == b.name;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Scene && this == (Scene)obj;
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.GetHashCode();
        }
    }

    public static class SceneManager
    {
        private static readonly Scene activeScene = new Scene { name = "Main" };

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.scene = scene;
        }
    }
}
