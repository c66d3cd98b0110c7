// Stand-in for the Unity engine: not Unity, just enough of it to run the game's scripts. 2D only:
// rotations turn about z, colliders are boxes that don't turn, and nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public void Normalize()
        {
            float length = magnitude;
            if (length > 0)
                this = this * (1 / length);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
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

        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // A turn of angle degrees about z.
    public struct Quaternion
    {
        public float angle;

        public static Quaternion identity => new Quaternion();

        /// <summary>
        /// Only axis.z scales the angle, so an x or y axis gives no turn and a z axis of length 2
        /// doubles it, unlike Unity, which normalizes the axis.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { angle = angle * axis.z };

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            float turn = ((b.angle - a.angle) % 360 + 540) % 360 - 180;
            return new Quaternion { angle = a.angle + turn * Math.Clamp(t, 0, 1) };
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float sin = MathF.Sin(q.angle / Mathf.Rad2Deg), cos = MathF.Cos(q.angle / Mathf.Rad2Deg);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin => x;
        public float xMax => x + width;
        public float yMin => y;
        public float yMax => y + height;

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color red => new Color { r = 1, a = 1 };
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts a fixed 0.02 s here, unlike Unity, where deltaTime is measured each
        /// frame.
        /// </summary>
        public const float deltaTime = 0.02f, fixedDeltaTime = 0.02f;
        public static float time;
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy is active even when the original is not, whereas Unity gives an inactive
            // original an inactive clone.
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.components.Clear();
            foreach (Component component in original.components)
            {
                // A shallow copy: reference fields still point at the original's objects, and a
                // started script's copy keeps started set, so Frame never runs its Start, unlike
                // Unity, which remaps references inside the copied object and starts every clone.
                Component part = (Component)component.MemberwiseClone();
                part.gameObject = copy;
                copy.components.Add(part);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // Only queues the object: a destroyed object still compares unequal to null here,
            // unlike Unity, where it tests equal to null afterwards.
            if (obj != null)
                Engine.doomed.Add((obj, Time.time + t));
        }

        public static T[] FindObjectsOfType<T>() => GameObject.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal List<Component> components = new List<Component>();

        public string tag;
        public bool activeSelf { get; private set; } = true;

        // A prefab is made with inScene false: kept out of the scene, it is only copied.
        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            AddComponent<Transform>();
            if (inScene)
                objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here, unlike Unity, which calls Awake as the component is
            // added.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        /// <summary>
        /// A tag no object uses gives an empty array here, unlike Unity, which throws for a tag not
        /// defined in its tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => objects.Where(o => o.activeSelf && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Vector3 up => rotation * new Vector3(0, 1);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    // Runs the frames: the host lays the scenes out and calls Frame.
    public static class Engine
    {
        internal static List<(Object target, float time)> doomed = new List<(Object, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Returns whether a scene was loaded at the end of the frame.
        public static bool Frame()
        {
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
                Call(script, "FixedUpdate");
            Physics();
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
                Call(script, "Update");

            foreach (var due in doomed.Where(d => d.time <= Time.time).ToList())
            {
                doomed.Remove(due);
                if (due.target is GameObject gameObject)
                    GameObject.objects.Remove(gameObject);
                else
                    ((Component)due.target).gameObject.components.Remove((Component)due.target);
            }
            Input.touches = new Touch[0];
            Input.keyDown = Input.keyUp = KeyCode.None;
            Time.time += Time.deltaTime;

            string scene = SceneManager.loading;
            if (scene == null)
                return false;
            SceneManager.loading = null;
            GameObject.objects.Clear();
            doomed.Clear();
            touching.Clear();
            SceneManager.active.name = scene;
            SceneManager.layout(scene);
            return true;
        }

        // Calls a script's method by name, as Unity does: an exception is logged and play goes on.
        public static void Call(MonoBehaviour script, string method, params object[] args)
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

        static void Physics()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.velocity.y -= 9.81f * Time.fixedDeltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
            }
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Overlap only raises OnCollisionEnter2D; bodies are never pushed apart and
                    // pass through one another, unlike Unity's physics solver.
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null || !a.Bounds().Overlaps(b.Bounds()))
                        continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        Collide(a.gameObject, b.gameObject);
                        Collide(b.gameObject, a.gameObject);
                    }
                }
            touching = now;
        }

        static void Collide(GameObject self, GameObject other)
        {
            foreach (MonoBehaviour script in self.components.OfType<MonoBehaviour>().ToList())
                Call(script, "OnCollisionEnter2D", new Collision2D { gameObject = other });
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float rotation, mass = 1;

        public void MoveRotation(float angle)
        {
            // Turns the transform at once, unlike Unity, which applies MoveRotation in the next
            // physics step.
            rotation = angle;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;

        internal abstract Rect Bounds();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        internal override Rect Bounds()
        {
            float width = size.x * transform.localScale.x, height = size.y * transform.localScale.y;
            return new Rect(transform.position.x - width / 2, transform.position.y - height / 2, width, height);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points;

        internal override Rect Bounds()
        {
            // Ignores localScale and rotation, unlike Unity, which applies the transform to the
            // points.
            float x = points.Min(p => p.x), y = points.Min(p => p.y);
            return new Rect(transform.position.x + x, transform.position.y + y, points.Max(p => p.x) - x, points.Max(p => p.y) - y);
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public enum KeyCode { None, Space, Z }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets the input for one frame.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static KeyCode keyDown, keyUp;

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKeyDown(KeyCode key) => key == keyDown;

        public static bool GetKeyUp(KeyCode key) => key == keyUp;
    }

    public static class Screen
    {
        public static int width, height;
    }

    // Kept in memory for the life of the process.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key) is int value ? value : defaultValue;

        public static string GetString(string key, string defaultValue = "") => values.GetValueOrDefault(key) as string ?? defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetString(string key, string value) => values[key] = value;

        public static void Save()
        {
        }

        public static void DeleteAll() => values.Clear();
    }

    // The art is missing: every load gives a blank placeholder named by its path.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute;

        public void Play()
        {
        }
    }

    public class Animation : Component
    {
        public void Play()
        {
        }
    }

    public class Animator : Component
    {
        /// <summary>
        /// The value is dropped and no state machine runs, unlike Unity, which stores the parameter
        /// and drives transitions from it.
        /// </summary>
        public void SetInteger(string name, int value)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    // The browser's stand-in.
    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // The host lays out the named scene.
        public static Action<string> layout;
        internal static string loading;
        internal static Scene active;

        public static Scene GetActiveScene() => active;

        // Carried out at the end of the frame.
        public static void LoadScene(string sceneName) => loading = sceneName;
    }
}
