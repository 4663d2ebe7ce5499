// Stand-in for the Unity engine: the members that src/ calls, named as Unity names them, and a small
// frame loop (Engine) that the host drives. No physics, rendering, sound or rotation maths: the
// host says what touches what, and sounds and URLs are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>A copy of the GameObject and of each of its components, at the same position.</summary>
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here, so a component fails this cast, whereas Unity
            // clones any Object. The copy's behaviours wake at the next frame, whereas Unity runs
            // Awake during Instantiate.
            var source = (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.transform.position = source.transform.position;
            copy.SetActive(source.activeSelf);
            foreach (var component in source.components)
            {
                copy.components.Add(component.CopyTo(copy));
            }
            return copy;
        }

        public static void Destroy(Object obj, float t)
        {
            // A component passed here fails the cast, whereas Unity can destroy components too.
            Engine.destroys.Add(((GameObject)obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        /// <summary>
        /// Looks only at the object itself, whereas Unity also searches its children.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponent<T>();
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        /// <summary>
        /// A message that no behaviour has is ignored silently, whereas Unity by default logs an
        /// error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in GetComponents<MonoBehaviour>())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour)
            {
                behaviour.awoken = behaviour.started = false;
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Repeat { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, body = routine });
        public void StopAllCoroutines() => Engine.routines.RemoveAll(routine => routine.owner == this);

        /// <summary>Calls a message by name, private ones too; an exception is printed, as Unity logs it.</summary>
        internal object Call(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
                return null;
            }
        }
    }

    /// <summary>The frame loop and the scenes, which the host registers by name.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Repeat> invokes = new List<Repeat>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(GameObject target, float due)> destroys = new List<(GameObject, float)>();
        static float fixedTime;

        internal class Repeat { public MonoBehaviour owner; public string method; public float due, rate; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float due; }

        /// <summary>Replaces every live object with the scene's, then wakes them.</summary>
        public static void Load(string scene)
        {
            Debug.Log("load " + scene);
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            Application.loadedLevelName = scene;
            scenes[scene]();
            Wake();
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Wake();
            foreach (var behaviour in Live())
            {
                if (behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    if (behaviour.Call("Start") is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            for (fixedTime += Time.deltaTime; fixedTime >= 0.02f; fixedTime -= 0.02f)
            {
                Each("FixedUpdate");
            }
            Each("Update");
            foreach (var repeat in invokes.ToArray())
            {
                for (; repeat.due <= Time.time && objects.Contains(repeat.owner.gameObject); repeat.due += repeat.rate)
                {
                    repeat.owner.Call(repeat.method);
                }
            }
            foreach (var routine in routines.ToArray())
            {
                if (routine.due <= Time.time && !(routine.body.Current is AsyncOperation { isDone: false }))
                {
                    Step(routine);
                }
            }
            foreach (var destroy in destroys.ToArray())
            {
                if (destroy.due <= Time.time)
                {
                    objects.Remove(destroy.target);
                    destroys.Remove(destroy);
                }
            }
            if (Application.loading is { isDone: false } loading)
            {
                Load(loading.scene);
                loading.isDone = true;
            }
        }

        internal static void Step(Routine routine)
        {
            routines.Remove(routine);
            if (routine.body.MoveNext())
            {
                routine.due = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
                routines.Add(routine);
            }
        }

        static MonoBehaviour[] Live() => objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();

        static void Wake()
        {
            foreach (var behaviour in Live().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
        }

        static void Each(string message)
        {
            foreach (var behaviour in Live().Where(b => b.enabled))
            {
                behaviour.Call(message);
            }
        }
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 eulerAngles;

        public void Translate(Vector3 translation) => position += translation;
        /// <summary>
        /// Angles just add up with no wrapping, whereas Unity rotates through a quaternion and
        /// keeps eulerAngles within 0 to 360.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => eulerAngles += axis * angle;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        /// <summary>
        /// A zero vector gives NaN here, whereas Unity sets a vector too short to normalize to
        /// zero.
        /// </summary>
        public void Normalize()
        {
            float length = magnitude;
            x /= length;
            y /= length;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * t;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { Escape, UpArrow, DownArrow }
    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Set by the host: the touches and the keys held this frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        // The host holds a key for one frame, so held is the same as pressed down this frame.
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    /// <summary>Kept in a small file in the working folder, so that values outlast the program.</summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => values.GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // Written to disk at once, whereas Unity keeps PlayerPrefs in memory until Save or
            // quit.
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
    }

    public static class Application
    {
        public static string loadedLevelName;
        public static bool isPlaying = true;
        internal static AsyncOperation loading;

        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadLevel(string name) => loading = new AsyncOperation { scene = name };

        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            return loading;
        }

        public static void OpenURL(string url) => Debug.Log("open " + url);

        public static void Quit()
        {
            Debug.Log("quit");
            isPlaying = false;
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool isDone;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("sound " + clip.name);
        /// <summary>
        /// Does nothing here, whereas Unity stops the source playing.
        /// </summary>
        public void Stop() { }
    }

    public enum QueueMode { CompleteOthers }

    public class AnimationState
    {
        public float speed;
    }

    public class Animation : Behaviour
    {
        public void Play(string animation) { }
        public void PlayQueued(string animation, QueueMode queue) { }
        /// <summary>
        /// Returns a new state on each read, so a speed set on it is lost, whereas Unity returns
        /// the clip's own state.
        /// </summary>
        public AnimationState this[string animation] => new AnimationState();
    }

    public class Rigidbody : Component
    {
        public Vector3 force;

        /// <summary>
        /// Only sums the forces, which are never cleared and never move the body, whereas Unity's
        /// physics applies them.
        /// </summary>
        public void AddForce(float x, float y, float z) => force += new Vector3(x, y, z);
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class CapsuleCollider : Collider
    {
        public float height;
        public Vector3 center;
    }

    public class Collision
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
