// Engine stand-in (see README): input, animation, audio, particles, cameras and JSON of the Unity
// engine, in their plainest working form. There are no clips or sounds: an Animator keeps the
// parameters set on it, an AudioSource keeps its settings and whether it was played.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, (float value, int frames)> axes = new Dictionary<string, (float, int)>();
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        internal static void Hold(KeyCode key, int frames) => held[key] = Math.Max(frames, held.GetValueOrDefault(key));
        internal static void HoldAxis(string axisName, float value, int frames) => axes[axisName] = (value, frames);

        internal static void BeginFrame()
        {
            before = now;
            now = held.Keys.ToHashSet();
        }

        internal static void EndFrame()
        {
            foreach (KeyCode key in held.Keys.ToList())
            {
                if (--held[key] <= 0)
                {
                    held.Remove(key);
                }
            }
            foreach (string axis in axes.Keys.ToList())
            {
                axes[axis] = (axes[axis].value, axes[axis].frames - 1);
                if (axes[axis].frames <= 0)
                {
                    axes.Remove(axis);
                }
            }
        }

        internal static void Clear()
        {
            held.Clear();
            axes.Clear();
            now.Clear();
            before.Clear();
        }

        // The keyboard key that went down this frame, as OnGUI sees it.
        internal static Event KeyEvent()
        {
            KeyCode key = now.Where(k => k < KeyCode.Mouse0 && !before.Contains(k)).DefaultIfEmpty(KeyCode.None).First();
            return new Event { isKey = key != KeyCode.None, keyCode = key };
        }

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => before.Contains(KeyCode.Mouse0 + button) && !now.Contains(KeyCode.Mouse0 + button);
        public static bool anyKeyDown => now.Any(k => !before.Contains(k));
        /// <summary>
        /// An axis nobody holds reads 0 here whatever its name, whereas Unity throws for an axis
        /// that is not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var axis) ? axis.value : 0;
        // The pointer rests at the centre of the screen.
        public static Vector3 mousePosition => new Vector3(Camera.width / 2f, Camera.height / 2f, 0);
    }

    public class Event
    {
        public static Event current { get; internal set; }
        public bool isKey { get; internal set; }
        public KeyCode keyCode { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        // A trigger stays set: there are no transitions to use it up.
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        internal bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public void Play() => playing = true;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Duration and start lifetime are fixed at 5 with no setters, while Unity's main module
        /// lets both be set.
        /// </summary>
        float duration = 5, startLifetimeMultiplier = 5;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public float duration => system.duration;
            public float startLifetimeMultiplier => system.startLifetimeMultiplier;
        }
    }

    public class Camera : Behaviour
    {
        internal const int width = 1920, height = 1080;
        /// <summary>
        /// The field of view is fixed at 60 here, whereas Unity lets each camera set its own.
        /// </summary>
        const float fieldOfView = 60;

        public static Camera main => PlayerLoop.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            var direction = new Vector3((2 * pos.x / width - 1) * tan * width / height, (2 * pos.y / height - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class CanvasGroup : Behaviour
    {
        float opacity = 1;

        public float alpha
        {
            get => opacity;
            set => opacity = Mathf.Clamp(value, 0, 1);
        }

        public bool interactable { get; set; } = true;
    }

    public class Material : Object
    {
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility leaves out
        /// because it serializes fields only.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
