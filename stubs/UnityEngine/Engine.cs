// Stand-in for the Unity engine (UnityEngine), which cannot run here: the frame loop and scene
// loading that the host drives (Engine), with time, input, the camera, the application, the log,
// PlayerPrefs, JsonUtility and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The host's entry: registers scenes, loads the first one and runs frames at 60 a second.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static bool loading;
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static event Action frameEnd;
        private static int frameCount;
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Takes an object built for the scene out of it: a prefab gets no messages and is not found.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in go.transform.Subtree())
            {
                t.gameObject.prefab = true;
                objects.Remove(t.gameObject);
            }
            return go;
        }

        /// <summary>Every scene object goes, the kept ones too, and time starts again.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) Remove(go);
            destroyQueue.Clear();
            pendingScene = null;
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.held = Input.up = false;
        }

        /// <summary>Unloads the scene but for the kept objects, then builds the named one and wakes it.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.transform.root.gameObject.kept).ToList())
                Remove(go);
            activeScene = name;
            int first = objects.Count;
            loading = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList()) Enable(c);
            }
            DestroyQueued();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame(null);
        }

        /// <summary>One frame in which the host's input (a tap on a button) comes after Start, before Update.</summary>
        public static void Frame(Action input)
        {
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            // Every frame lasts exactly 1/60 s scaled by timeScale, whereas Unity measures the
            // real time between frames.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // 2D physics is stepped once per frame by the frame's time, whereas Unity by default
            // steps it in FixedUpdate at a fixed interval.
            Physics2D.Simulate(Time.deltaTime);
            List<MonoBehaviour> scripts = Active<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in scripts.Where(s => !s.started))
            {
                if (!mb.gameObject.activeInHierarchy || mb.destroyed) continue;
                mb.started = true;
                if (Messages.Send(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
            input?.Invoke();
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.gameObject.activeInHierarchy && !mb.destroyed) Messages.Send(mb, "Update");
            }
            foreach (MonoBehaviour mb in Active<MonoBehaviour>().ToList())
            {
                foreach (Coroutine co in mb.coroutines.ToList())
                {
                    if (co.resumeFrame <= frameCount && co.resumeAt <= Time.time && mb.coroutines.Contains(co) && mb.gameObject.activeInHierarchy) Step(mb, co);
                }
            }
            frameEnd?.Invoke();
            Input.up = false;
            DestroyQueued();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        internal static void Step(MonoBehaviour owner, Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                owner.coroutines.Remove(co);
                return;
            }
            // A plain yield waits for the next frame, WaitForSeconds for that much scaled time too.
            co.resumeFrame = frameCount + 1;
            co.resumeAt = co.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
        }

        internal static IEnumerable<T> Active<T>() =>
            objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        internal static void Enable(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            mb.coroutines.Clear();
            Messages.Send(mb, "OnDisable");
        }

        private static void DestroyQueued()
        {
            foreach (GameObject go in destroyQueue.ToList()) Remove(go);
            destroyQueue.Clear();
        }

        private static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Transform t in go.transform.Subtree().ToList())
            {
                if (active && t.gameObject.activeInHierarchy)
                {
                    foreach (Component c in t.gameObject.components) Disable(c);
                }
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                objects.Remove(t.gameObject);
            }
            go.transform.parentValue?.children.Remove(go.transform);
        }

        /// <summary>
        /// Copies an object with its children and components; references to objects inside the
        /// original are pointed at the copy's own, and scripts keep only their serialized fields.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    bool own = t.Assembly == typeof(Engine).Assembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!own && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        object value = f.GetValue(pair.Key);
                        if (value is Object o && o != null && map.TryGetValue(o, out Object inside)) value = inside;
                        // Values that are not engine objects are assigned by reference, so a list
                        // field is shared by the original and the copy, whereas Unity's
                        // Instantiate gives the copy its own.
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            if (copy.activeSelfValue)
            {
                foreach (Transform t in copy.transform.Subtree().Where(t => t.gameObject.activeInHierarchy).ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList()) Enable(c);
                }
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            Type[] types = original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            // The copy keeps the original's name, whereas Unity's Instantiate adds "(Clone)" to
            // the name of the copied object.
            GameObject copy = new GameObject(original.name, types) { tag = original.tag, layer = original.layer };
            copy.activeSelfValue = original.activeSelfValue;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.SetParent(parent);
            // Rotation, and a RectTransform's anchors and pivot, are not copied, unlike Unity's
            // Instantiate.
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            if (copy.transform is RectTransform rect) rect.sizeDelta = ((RectTransform)original.transform).sizeDelta;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in original.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>One finger or mouse button; the host presses it at a world point and lifts it.</summary>
    public static class Input
    {
        internal static bool held;
        internal static bool up;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => held ? 1 : 0;

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        /// <summary>The host holds the finger at a point; the camera maps screen to world one to one.</summary>
        public static void Press(Vector3 point)
        {
            held = true;
            mousePosition = point;
        }

        /// <summary>The host lifts the finger: the button is up for the next frame, if it was down.</summary>
        public static void Release()
        {
            up = held;
            held = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        /// <summary>
        /// Returns the point unchanged, whereas Unity applies the camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "com.example.bricksandballs";
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public static class Debug
    {
        /// <summary>Errors logged so far; the tests read it.</summary>
        internal static readonly List<string> errors = new List<string>();

        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message)
        {
            errors.Add(message.ToString());
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>Saved values, kept in a JSON file so that the next start sees them.</summary>
    public static class PlayerPrefs
    {
        private static string filePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bricks-and-balls", "playerprefs.json");
        private static Dictionary<string, string> values;

        /// <summary>Where the values are kept; the tests point it at a file of their own.</summary>
        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values = null;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(filePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Every set writes the file at once, whereas Unity's PlayerPrefs writes to disk on
            // Save or on quitting.
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllText(filePath, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>Hands on to System.Text.Json over public fields.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json writes public fields and public properties but skips private
        /// [SerializeField] fields, unlike Unity's JsonUtility, which writes those fields and no
        /// properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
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
        /// <summary>The scene is loaded at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
