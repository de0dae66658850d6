// Stand-in for the Unity engine, not the real one: the frame loop, scenes, time, input, device and
// saved prefs. Engine is the host's side (not a Unity API): it registers scenes and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// By build index: the code that creates a scene's objects.
        /// </summary>
        public static List<Action> scenes = new List<Action>();
        public static List<GameObject> objects = new List<GameObject>();
        internal static int activeScene, pendingScene = -1;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float resumeAt;
        }

        static List<Routine> routines = new List<Routine>();
        static int frame;

        /// <summary>
        /// Ends every object and coroutine and loads the scene, as a fresh start of the game.
        /// </summary>
        public static void Start(int scene)
        {
            objects.ToList().ForEach(Object.Destroy);
            routines.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Load(scene);
        }

        /// <summary>
        /// Runs one frame; true when it ended by loading a scene, whose objects start next frame.
        /// </summary>
        public static bool Frame()
        {
            frame++;
            Time.deltaTime = Time.timeScale / 60;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (MonoBehaviour b in Behaviours(b => !b.started && b.enabled))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours(b => b.enabled))
            {
                Call(b, "Update");
            }
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frame && Time.time >= r.resumeAt)
                {
                    Step(r);
                }
            }
            Input.keyDown = null;
            Input.mouseButtonDown = false;
            Input.touches.Clear();
            if (pendingScene < 0)
            {
                return false;
            }
            Load(pendingScene);
            return true;
        }

        static void Load(int scene)
        {
            pendingScene = -1;
            objects.FindAll(o => o.transform.parent == null && !o.keep).ForEach(Object.Destroy);
            activeScene = scene;
            scenes[scene]();
        }

        static List<MonoBehaviour> Behaviours(Func<MonoBehaviour, bool> due)
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(due).ToList();
        }

        static void Call(MonoBehaviour b, string method)
        {
            // An object destroyed or switched off earlier in the phase is passed over.
            if (b && b.gameObject.activeInHierarchy)
            {
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        /// <summary>
        /// Runs to the next yield: null resumes next frame, WaitForSeconds once that much scaled time
        /// has passed.
        /// </summary>
        static void Step(Routine r)
        {
            r.frame = frame;
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Space,
        Escape
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// The host sets this frame's input; the engine clears it after the frame.
    /// </summary>
    public static class Input
    {
        public static KeyCode? keyDown;
        public static bool mouseButtonDown;
        public static Vector3 mousePosition;
        public static List<Touch> touches = new List<Touch>();

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseButtonDown;
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public static class Screen
    {
        public static int height = 1920;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum DeviceType
    {
        Handheld,
        Desktop
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType = DeviceType.Desktop;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    /// <summary>
    /// Kept in memory; with a path, read from that file by Load and written to it by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static void Load(string file)
        {
            path = file;
            prefs.Clear();
            foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                string[] part = line.Split('\t');
                prefs[part[0]] = part[1] == "float" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)int.Parse(part[2]);
            }
        }

        public static void Save()
        {
            if (path != null)
            {
                File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + (p.Value is float ? "float" : "int") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            prefs[key] = value;
        }

        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>
    /// A load takes effect at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.activeScene };
        }
    }
}
