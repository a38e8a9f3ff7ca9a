// Stand-in for the Unity engine (UnityEngine): not the engine. It keeps what the scripts set and read,
// and runs them as the engine would (Engine below). No renderer, no physics solver.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        /// <summary>
        /// Removal here is immediate and only a GameObject is removed; Unity destroys at the end of
        /// the frame and, given a component, removes that component, which this stub leaves in
        /// place.
        /// </summary>
        public static void Destroy(Object obj) => Engine.objects.Remove(obj as GameObject);
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => GetComponent<Transform>();

        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // A TextMesh requires a renderer, which the engine adds with it.
            if (component is TextMesh)
            {
                AddComponent<Renderer>();
            }
            return component;
        }

        /// <summary>
        /// An undefined tag gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.CompareTag(tag));
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// Always world right here, whatever the rotation; in Unity it is the object's rotated x
        /// axis.
        /// </summary>
        public Vector3 right => Vector3.right;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => default;
        public static Vector3 left => new Vector3(-1f, 0f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public enum RigidbodyConstraints { None, FreezeAll }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        Vector3 force;

        public void AddForce(Vector3 value) => force = force + value;

        // One physics step of dt seconds, with a mass of 1.
        internal void Step(float dt)
        {
            // No gravity is applied here, while a Unity Rigidbody falls under gravity by default.
            velocity = constraints == RigidbodyConstraints.FreezeAll ? new Vector3() : velocity + force * dt;
            transform.position = transform.position + velocity * dt;
            force = new Vector3();
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public static class PlayerPrefs
    {
        // Kept in memory for the program's run.
        public static readonly SortedDictionary<string, object> saved = new SortedDictionary<string, object>();

        public static bool HasKey(string key) => saved.ContainsKey(key);
        public static int GetInt(string key) => saved.TryGetValue(key, out object value) ? (int)value : 0;
        public static void SetInt(string key, int value) => saved[key] = value;
        public static string GetString(string key) => saved.TryGetValue(key, out object value) ? (string)value : "";
        public static void SetString(string key, string value) => saved[key] = value;
    }

    public static class Input
    {
        public static readonly HashSet<string> held = new HashSet<string>();

        public static bool GetKey(string name) => held.Contains(name);
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static string identifier = "com.DefaultCompany.Game";

        public static void OpenURL(string url) => System.Console.WriteLine("OpenURL " + url);
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play(bool withChildren) => isPlaying = true;
        public void Stop(bool withChildren) => isPlaying = false;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Material : Object { }

    public class Font : Object
    {
        public Material material;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public enum TextAnchor { MiddleCenter }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color32 color;
        public string text;
    }

    // The engine's part: the live objects, scene loading, the frame loop and coroutines.
    public static class Engine
    {
        // A fixed frame step, in seconds; exact in binary, so 32 frames make one second.
        public const float Step = 1f / 32f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(IEnumerator routine, float wake)> waiting = new List<(IEnumerator, float)>();
        static float time;

        // The components of the active objects.
        internal static T[] Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToArray();

        static void SendAll(string message)
        {
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => s.enabled))
            {
                Send(script, message);
            }
        }

        // Calls a script's message (Awake, Update, OnCollisionEnter ...) when it has one.
        public static void Send(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(script, args);
        }

        // Drops the live objects, builds a scene, then runs Awake and Start on its scripts.
        public static void Load(System.Action build)
        {
            objects.Clear();
            waiting.Clear();
            build();
            SendAll("Awake");
            SendAll("Start");
        }

        public static void Frame()
        {
            SendAll("Update");
            float dt = Step * Time.timeScale;
            foreach (Rigidbody body in Live<Rigidbody>())
            {
                body.Step(dt);
            }
            SendAll("LateUpdate");
            time += dt;
            foreach (var entry in waiting.Where(w => w.wake <= time).ToArray())
            {
                waiting.Remove(entry);
                Resume(entry.routine);
            }
        }

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                waiting.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
            }
        }
    }
}
