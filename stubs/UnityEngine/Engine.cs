// Stand-in for the game engine: the frame loop, time, input, scenes and the engine's small
// services, written from what src/ calls. Not the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's side of the engine: it runs the frames and marks the prefabs.
    public static class Engine
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroys = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();

        internal class Timer
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public string method;
            public double due;
            public float rate;
        }

        // The active objects of the open scene; a prefab is not among them.
        public static List<GameObject> Scene()
        {
            return objects.Where(g => g.active).ToList();
        }

        // Takes the object, with its children, out of the scene: Instantiate puts copies of it in.
        public static GameObject Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (var child in prefab.transform)
            {
                Prefab(child.gameObject);
            }
            return prefab;
        }

        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.elapsed += Time.deltaTime;
            Time.levelElapsed += Time.deltaTime;
            var components = Scene().SelectMany(g => g.components).ToList();
            foreach (var component in components.Where(c => !c.started && Runs(c)))
            {
                component.started = true;
                Call(component, "Start");
            }
            foreach (var component in components.Where(Runs))
            {
                Call(component, "Update");
            }
            foreach (var timer in timers.ToList())
            {
                if (timer.owner == null || timer.due > Time.elapsed)
                {
                    continue;
                }
                if (timer.routine == null)
                {
                    timer.due += timer.rate;
                    Call(timer.owner, timer.method);
                }
                else
                {
                    timers.Remove(timer);
                    Step(timer.owner, timer.routine);
                }
            }
            timers.RemoveAll(t => t.owner == null);
            foreach (var obj in destroys)
            {
                obj.transform.parent = null;
                Kill(obj);
            }
            destroys.Clear();
            Input.keyDown = null;
        }

        static bool Runs(Component c)
        {
            return !c.destroyed && c.gameObject.active && (!(c is Behaviour b) || b.enabled);
        }

        // Calls the method, private or public, if the component has one, with the value where it
        // takes an argument; tells whether it had one.
        internal static bool Call(Component component, string method, object value = null)
        {
            var found = component.GetType().GetMethod(method, Flags);
            found?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, found.GetParameters().Length == 0 ? null : new[] { value }, null);
            return found != null;
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                var wait = routine.Current as WaitForSeconds;
                timers.Add(new Timer { owner = owner, routine = routine, due = Time.elapsed + (wait == null ? 0 : wait.seconds) });
            }
        }

        // Awake on the object's components, then on its children's.
        internal static GameObject Awake(GameObject obj)
        {
            obj.components.ToList().ForEach(c => Call(c, "Awake"));
            foreach (var child in obj.transform)
            {
                Awake(child.gameObject);
            }
            return obj;
        }

        internal static void Kill(GameObject obj)
        {
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            objects.Remove(obj);
            foreach (var child in obj.transform)
            {
                Kill(child.gameObject);
            }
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

    // deltaTime is the frame's length times timeScale; the sums are kept in double so that frames
    // of 1/60 s add up to whole seconds.
    public static class Time
    {
        internal static double elapsed, levelElapsed;
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time => (float)elapsed;
        public static float timeSinceLevelLoad => (float)levelElapsed;
    }

    public enum KeyCode
    {
        Escape
    }

    // Set by the host: the axes, a key down for one frame, the left button and the cursor.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static KeyCode? keyDown;
        public static bool mouseButton;
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName)
        {
            return axes.GetValueOrDefault(axisName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }

        public static bool GetMouseButton(int button)
        {
            return mouseButton;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // Kept in a small file in the user's folder, so that the next start reads them.
    public static class PlayerPrefs
    {
        static string file => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");

        static Dictionary<string, float> Read()
        {
            return File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
                : new Dictionary<string, float>();
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Read().GetValueOrDefault(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            var prefs = Read();
            if (!prefs.TryGetValue(key, out var stored) || stored != value)
            {
                prefs[key] = value;
                File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
            }
        }
    }

    public static class Application
    {
        public static bool isQuitting;

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // From 0 to 1, both ends included.
        public static float value => random.Next(16777217) / 16777216f;

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + value * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)MathF.Floor(f);
        }

        public static float Ceil(float f)
        {
            return MathF.Ceiling(f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // The host registers a builder for each scene, in build index order.
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string name, Action build)>();
        static int active;

        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = active };
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(scenes.FindIndex(s => s.name == sceneName));
        }

        // Destroys every scene object, builds the scene and Awakes it.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.objects.ToList().ForEach(Engine.Kill);
            active = sceneBuildIndex;
            Time.levelElapsed = 0;
            scenes[sceneBuildIndex].build();
            Engine.Scene().Where(g => g.transform.parent == null).ToList().ForEach(g => Engine.Awake(g));
        }
    }
}
