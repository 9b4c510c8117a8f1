// Stand-in for the Unity player loop and engine services: simulated frames of 1/30 s, messages,
// coroutines, time, input keys, Application, PlayerPrefs, Debug, Random and Handheld.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Runs frames as the Unity player does; the host and the tests drive it.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static bool isQuitting;

        /// <summary>Raised by Reset so that static state (singletons, loaded data) starts afresh.</summary>
        public static event Action onReset;

        public static void RunFrame()
        {
            Time.s_Time += FrameTime;
            Time.frameCount++;
            foreach (var mb in Behaviours())
            {
                if (!mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            foreach (var mb in Behaviours())
            {
                if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "Update");
            }
            foreach (var co in s_Coroutines.ToList()) co.Step();
            s_Coroutines.RemoveAll(co => co.m_Done);
            Input.s_KeysDown.Clear();
        }

        public static void RunSeconds(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameTime - 0.001); i > 0; i--) RunFrame();
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in Behaviours()) Send(mb, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            isQuitting = true;
            foreach (var mb in Behaviours()) Send(mb, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and clears static state, as a new run of the player.</summary>
        public static void Reset()
        {
            isQuitting = true;
            foreach (var go in s_Objects.Where(o => o.transform.parent == null).ToList()) go.DestroyNow();
            s_Coroutines.Clear();
            isQuitting = false;
            Time.s_Time = 0;
            Time.frameCount = 0;
            onReset?.Invoke();
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            return s_Objects.SelectMany(go => go.m_Components).OfType<MonoBehaviour>().ToList();
        }

        /// <summary>The active objects whose path ends with PATH.</summary>
        public static IEnumerable<GameObject> FindAll(string path)
        {
            var names = path.Trim('/').Split('/');
            return s_Objects.Where(go => go.activeInHierarchy && EndsWith(go.transform, names));
        }

        private static bool EndsWith(Transform t, string[] names)
        {
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != names[i]) return false;
            }
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the objects whose activity changed.</summary>
        internal static void OnActiveChanged(GameObject root, bool was)
        {
            if (was != root.activeInHierarchy) Propagate(root, !was);
        }

        private static void Propagate(GameObject go, bool now)
        {
            foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToList())
            {
                if (now) Wake(mb);
                else if (mb.m_Awoken && mb.enabled) Send(mb, "OnDisable");
            }
            foreach (var child in go.transform.m_Children.ToList())
            {
                if (child.gameObject.m_ActiveSelf) Propagate(child.gameObject, now);
            }
        }

        /// <summary>Calls a message declared on the class or a base class, private or not.</summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var type = mb.GetType();
            if (!s_Methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                s_Methods[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message is rethrown with its own stack trace and stops the
                // loop that called Send, so the remaining behaviours miss that message; Unity logs
                // it and goes on with the other behaviours.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class Coroutine
    {
        private readonly MonoBehaviour m_Owner;
        private readonly IEnumerator m_Routine;
        private double m_WaitUntil;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        /// <summary>Runs the routine to its next yield, unless it waits; it ends with its object.</summary>
        internal void Step()
        {
            if (m_Done) return;
            if (m_Owner == null || !m_Owner.gameObject.activeInHierarchy)
            {
                m_Done = true;
                return;
            }
            if (Time.s_Time + 1e-6 < m_WaitUntil) return;
            if (!m_Routine.MoveNext())
            {
                m_Done = true;
                return;
            }
            // Only WaitForSeconds delays the routine: null, WaitForEndOfFrame or a nested routine
            // all resume it on the next frame, whereas Unity resumes WaitForEndOfFrame later in
            // the same frame and waits for a yielded routine to finish.
            m_WaitUntil = m_Routine.Current is WaitForSeconds wait ? Time.s_Time + wait.m_Seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        internal static double s_Time;

        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_Time;
        public static double timeAsDouble => s_Time;
        /// <summary>
        /// deltaTime is always the fixed FrameTime of 1/30 s, and time advances by that step on
        /// each RunFrame, whereas in Unity both follow the real frame rate and timeScale.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Escape,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

        /// <summary>The key counts as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) => s_KeysDown.Add(key);
    }

    public static class Application
    {
        /// <summary>GAME_DATA_DIR, else save/ under the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "save" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string version => typeof(Application).Assembly.GetName().Version.ToString(3);
    }

    /// <summary>Keeps its values in a small file in the data folder.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string s_File;

        private static Dictionary<string, string> Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (s_File != file)
            {
                s_File = file;
                s_Values = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
            return s_Values;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // A stored value that is not an integer makes int.Parse throw here, whereas Unity
            // keeps ints and strings apart and returns the default for a key not saved as an int.
            return Values().TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values().TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            // The whole file is rewritten on every set, so values persist without a Save call,
            // whereas Unity writes them on Save or on quitting.
            File.WriteAllLines(s_File, s_Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int seed) => s_Random = new System.Random(seed);

        public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);

        public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);
    }

    /// <summary>A device: vibration does nothing here.</summary>
    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
