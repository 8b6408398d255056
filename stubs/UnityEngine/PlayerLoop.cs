// Engine stand-in (see README): the engine's player loop. Messages are called by name as the engine
// calls them (private ones too); a frame runs Start, FixedUpdate and physics (not while time is
// stopped, as in the engine), Update, the stand-in's own components, coroutines, OnGUI, then
// destroys and scene loads. PlayerLoop's public members are
// the entry points the host and tests drive it by.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// RunFrame drives one frame through the shared lists of objects, behaviours and routines.
    /// Enter, Added and StartRoutine fill those lists, and EndFrame and Reset empty them. Messages
    /// reach scripts by reflection through Send, which caches each lookup per type and name.
    /// </summary>
    public static class PlayerLoop
    {
        // The scenes the game can load, each with the builder that makes its starting objects.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float delay)> destroyLater = new List<(Object, float)>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static float deltaTime;
        internal static string activeScene = "", sceneToLoad;
        internal static int scenesLoaded;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
            public bool timed;
            public int frame;
        }

        public static void Hold(KeyCode key, int frames) => Input.Hold(key, frames);
        public static void HoldAxis(string axisName, float value, int frames) => Input.HoldAxis(axisName, value, frames);

        public static void RunFrame(float seconds)
        {
            frame++;
            deltaTime = seconds * Time.timeScale;
            Input.BeginFrame();
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (Live(b) && !b.started)
                    {
                        b.started = again = true;
                        Send(b, "Start");
                    }
                }
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame with the frame's own delta, unlike
                // Unity, which runs it zero or more times at a fixed step.
                Each("FixedUpdate");
                Physics.Step(deltaTime);
            }
            Each("Update");
            foreach (Component c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray())
            {
                if (!c.destroyed)
                {
                    Guard(c.Tick);
                }
            }
            RunRoutines();
            Event.current = Input.KeyEvent();
            Each("OnGUI");
            EndFrame();
            Input.EndFrame();
        }

        // Ends the game's world: every object, routine, held key and pending load is gone.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                Destroyed(g);
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            destroyLater.Clear();
            Prefabs.templates.Clear();
            Input.Clear();
            Physics.touching.Clear();
            Time.timeScale = 1;
            activeScene = "";
            sceneToLoad = null;
            QuitRequested = false;
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Live(b))
                {
                    Send(b, message);
                }
            }
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                // The lookup matches the argument types exactly. A script's OnCollisionEnter
                // declared without its Collision parameter is never called here, though Unity
                // calls it.
                Type[] parameters = args.Select(a => a.GetType()).ToArray();
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                messages[(type, message)] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(b, args));
            }
        }

        // As in the engine, an exception thrown by a message or listener is logged and the frame goes on.
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Debug.Log(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
            }
        }

        // A new object, or a copy of a prefab, enters the scene; active parts get Awake and OnEnable.
        internal static void Enter(GameObject root)
        {
            foreach (GameObject g in root.Tree())
            {
                g.inScene = true;
                objects.Add(g);
                behaviours.AddRange(g.components.OfType<MonoBehaviour>());
            }
            if (root.activeInHierarchy)
            {
                Enable(root);
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (b.gameObject.activeInHierarchy)
                {
                    Awaken(b);
                }
            }
        }

        static void Awaken(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            Send(b, "OnEnable");
        }

        internal static void Enable(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
            {
                Awaken(b);
            }
            foreach (Transform child in g.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Enable(child.gameObject);
                }
            }
        }

        // As in the engine, an object made inactive stops the coroutines of its scripts.
        internal static void Disable(GameObject g)
        {
            var tree = g.Tree().ToHashSet();
            routines.RemoveAll(r => tree.Contains(r.owner.gameObject));
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body, frame = frame };
            if (Advance(r))
            {
                routines.Add(r);
            }
        }

        static bool Advance(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (more)
            {
                // Only WaitForSeconds delays a routine. Any other yielded value, a nested
                // coroutine included, resumes it the next frame, whereas Unity waits for a yielded
                // coroutine to finish.
                r.timed = r.body.Current is WaitForSeconds;
                r.wait = r.timed ? ((WaitForSeconds)r.body.Current).seconds : 0;
            }
            return more;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r) || r.frame == frame)
                {
                    continue;
                }
                if (!Live(r.owner))
                {
                    routines.Remove(r);
                    continue;
                }
                if (r.timed && (r.wait -= deltaTime) > 0)
                {
                    continue;
                }
                if (!Advance(r))
                {
                    routines.Remove(r);
                }
            }
        }

        static void EndFrame()
        {
            foreach (var entry in destroyLater.ToArray())
            {
                destroyLater.Remove(entry);
                if (entry.delay - deltaTime > 0)
                {
                    destroyLater.Add((entry.obj, entry.delay - deltaTime));
                }
                else if (entry.obj)
                {
                    DestroyNow(entry.obj);
                }
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject g in objects.Where(o => o.transform.parent == null && !o.dontDestroyOnLoad).ToArray())
                {
                    DestroyNow(g);
                }
                activeScene = scene;
                scenesLoaded++;
                Scenes[scene]();
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>
        /// DestroyNow sends neither OnDisable nor OnDestroy, both of which Unity calls on destroyed
        /// scripts.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                g.transform.parent?.children.Remove(g.transform);
                foreach (GameObject part in g.Tree().ToArray())
                {
                    Destroyed(part);
                    objects.Remove(part);
                }
                Disable(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void Destroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components)
            {
                c.destroyed = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime => PlayerLoop.deltaTime;
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity, whose folder is named by company and product, this is a fixed
                // folder under local application data, created on each read.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "ActionRpg");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Unlike Unity, nothing exits; the flag is only set, for the host to read.
        /// </summary>
        public static void Quit() => PlayerLoop.QuitRequested = true;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum CursorLockMode
    {
        None, Locked, Confined
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // As in the engine, the scene loads at the end of the frame; a scene the game lacks is refused.
        public static void LoadScene(string sceneName)
        {
            if (PlayerLoop.Scenes.ContainsKey(sceneName))
            {
                PlayerLoop.sceneToLoad = sceneName;
            }
            else
            {
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded: it is not one of the game's scenes");
            }
        }

        public static Scene GetActiveScene() => new Scene { name = PlayerLoop.activeScene };
    }
}
