// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.SocialPlatforms), which is
// not on this machine: a plain scene of GameObjects, the player loop that the host runs one frame at
// a time, prefabs read from JSON, PlayerPrefs kept in a file beside the build, and the few other
// members that the scripts call. Nothing is drawn and no sound is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Object
    {
        public static Object Instantiate(Object original)
        {
            // Only GameObjects can be copied here, unlike Unity, which also instantiates
            // components.
            var prefab = (GameObject)original;
            return prefab.Clone(prefab.name + "(Clone)");
        }

        public static void Destroy(Object obj)
        {
            // Removes the object at once, unlike Unity, which destroys at the end of the frame.
            // Only GameObjects are accepted, and no OnDestroy is called.
            var gameObject = (GameObject)obj;
            gameObject.transform.parent = null;
            gameObject.Remove();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        private bool active = true;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>
        /// A prefab is made outside the scene.
        /// </summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (inScene)
            {
                PlayerLoop.objects.Add(this);
            }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Calls the method of that name, private ones too, on each component that has it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component receives passes without a word. Unity by default logs an
            // error for it.
            foreach (var component in components.ToArray())
            {
                component.Call(methodName, value);
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object uses gives an empty array here. Unity throws for a tag that is
            // not defined.
            return PlayerLoop.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        internal GameObject Clone(string cloneName)
        {
            var clone = new GameObject(cloneName) { tag = tag, active = active };
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            foreach (var component in components)
            {
                var copy = component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone(child.gameObject.name).transform.parent = clone.transform;
            }
            return clone;
        }

        internal void Remove()
        {
            PlayerLoop.objects.Remove(this);
            foreach (Transform child in transform)
            {
                child.gameObject.Remove();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }

        internal void Call(string methodName, object value)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Position is the parent's position plus localPosition: there is no rotation or scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform FindChild(string name)
        {
            // Looks only at direct children by exact name. Unlike Unity, a path with "/" is not
            // followed.
            return children.FirstOrDefault(t => t.gameObject.name == name);
        }

        /// <summary>
        /// Runs over a copy, so that children can be destroyed inside the loop.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// The host's side of the engine: the objects in the scene and the player loop.
    /// </summary>
    public static class PlayerLoop
    {
        public static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>
        /// Start once on each behaviour of an active object before its first frame, then
        /// FixedUpdate and OnGUI on each active behaviour.
        /// </summary>
        public static void RunFrame()
        {
            // Calls only Start, FixedUpdate and OnGUI, each once per frame. It has no Awake,
            // Update or LateUpdate, and no fixed time step, unlike Unity.
            foreach (var behaviour in ActiveBehaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start", null);
            }
            foreach (var behaviour in ActiveBehaviours().Where(b => b.started))
            {
                behaviour.Call("FixedUpdate", null);
            }
            GUILayout.buttons.Clear();
            foreach (var behaviour in ActiveBehaviours().Where(b => b.started))
            {
                behaviour.Call("OnGUI", null);
            }
            GUILayout.tapped = -1;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The buttons of this frame's OnGUI, in order; the host sets tapped to one of their
        /// indexes, and that button answers true in the next frame.
        /// </summary>
        public static readonly List<string> buttons = new List<string>();
        public static int tapped = -1;

        public static bool Button(string text)
        {
            buttons.Add(text);
            return buttons.Count - 1 == tapped;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads the prefab that the game ships as Resources/path.json beside the build: name, tag,
        /// components with the values of their enum fields, and children.
        /// </summary>
        public static Object Load(string path)
        {
            using (var document = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json"))))
            {
                return Read(document.RootElement);
            }
        }

        private static GameObject Read(JsonElement element)
        {
            var gameObject = new GameObject(element.GetProperty("name").GetString(), false);
            if (element.TryGetProperty("tag", out var tag))
            {
                gameObject.tag = tag.GetString();
            }
            foreach (var item in Items(element, "components"))
            {
                var type = typeof(GameObject).Assembly.GetType(item.GetProperty("type").GetString());
                var component = gameObject.AddComponent(type);
                foreach (var field in item.EnumerateObject().Where(p => p.Name != "type"))
                {
                    var info = type.GetField(field.Name);
                    info.SetValue(component, Enum.Parse(info.FieldType, field.Value.GetString()));
                }
            }
            foreach (var child in Items(element, "children"))
            {
                Read(child).transform.parent = gameObject.transform;
            }
            return gameObject;
        }

        private static IEnumerable<JsonElement> Items(JsonElement element, string name)
        {
            return element.TryGetProperty(name, out var items) ? items.EnumerateArray() : Enumerable.Empty<JsonElement>();
        }
    }

    public static class Application
    {
        /// <summary>
        /// The host's loader of each scene by name.
        /// </summary>
        public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        public static string openedURL;

        public static void LoadLevel(string name)
        {
            // Clears the scene and runs the loader at once, with no OnDestroy calls and no objects
            // kept across loads.
            PlayerLoop.objects.Clear();
            levels[name]();
        }

        /// <summary>
        /// There is no browser here: the URL is printed and kept.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURL = url;
            Console.WriteLine("Open URL: " + url);
        }
    }

    /// <summary>
    /// Int values by key, kept in a file beside the build so that they last to the next start.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(file)
                        ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Writes the file on every change. Unity saves PlayerPrefs on quit or on
            // PlayerPrefs.Save.
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Save()
        {
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// There is no sound device: Play only marks the source played.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Camera
    {
        public static readonly Camera main = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Returns the point unchanged, with no camera projection as in Unity.
            return position;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host.
        /// </summary>
        public static Vector3 mousePosition;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at true and never read here.
        /// </summary>
        public static bool fullScreen = true;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }

        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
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

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public float sqrMagnitude { get { return x * x + y * y + z * z; } }

        public static float Magnitude(Vector3 vector)
        {
            return (float)Math.Sqrt(vector.sqrMagnitude);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(d * a.x, d * a.y, d * a.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
    }

    /// <summary>
    /// Hands each call to the active social platform.
    /// </summary>
    public static class Social
    {
        public static ISocialPlatform Active;

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
