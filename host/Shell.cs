/*
 * Drives the game from text commands. Execute splits a line into a command and its arguments, and
 * each handler finds its target in PlayerLoop.objects, either on screen (below a root object named
 * Canvas) or anywhere by name. The handler then acts on the target, writes the outcome to output
 * and usually runs one frame, so the effect lands before the next command. Game time moves only
 * through RunFrames, in fixed steps of FrameLength, and RunFrames also reports a quit or a scene
 * change. Keys and axes are handed to PlayerLoop to hold over the coming frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    // Reads the user's commands and prints what came of them (see README for the commands).
    public class Shell
    {
        /// <summary>
        /// Time is counted in whole frames of 1/60 s each, and wait turns seconds into frames of
        /// this length.
        /// </summary>
        const float FrameLength = 1f / 60;
        static readonly string[] Axes = { "Mouse X", "Mouse Y", "Mouse ScrollWheel" };
        readonly TextWriter output;

        public Shell(TextWriter output)
        {
            this.output = output;
            Scenes.Register();
        }

        /// <summary>
        /// Load does not report its scene. The extra frame gives the objects made at the end of the
        /// load frame one frame before the first look.
        /// </summary>
        public void Start()
        {
            Load();
            RunFrames(1);
            Execute("look");
        }

        // Loads InitGameScene: its starting objects are made at the end of this first frame.
        public void Load()
        {
            SceneManager.LoadScene("InitGameScene");
            PlayerLoop.RunFrame(FrameLength);
        }

        public void RunFrames(int count)
        {
            // Read before the loop, so any scene load during these frames shows as a change,
            // though only the scene active at the end is named. Once a quit is asked for, no
            // further frame runs and "the game quit" is printed on every later call.
            int loads = PlayerLoop.scenesLoaded;
            for (int i = 0; i < count && !PlayerLoop.QuitRequested; i++)
            {
                PlayerLoop.RunFrame(FrameLength);
            }
            if (PlayerLoop.QuitRequested)
            {
                output.WriteLine("the game quit");
            }
            else if (PlayerLoop.scenesLoaded != loads)
            {
                output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            }
        }

        public void Execute(string line)
        {
            // words serves set, press and send. Cut gives the command and the rest, and a second
            // Cut splits the rest into a first word and the text after it. For "type NameField
            // hello world", name is "NameField" and text is "hello world", so an input field's
            // name can't contain spaces.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            (string command, string rest) = Cut(line);
            (string name, string text) = Cut(rest);
            switch (command)
            {
                case "":
                    break;
                case "look":
                    Look();
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    TypeInto(name, text);
                    break;
                case "set":
                    // The last word is always the value, so names may contain spaces: "set Music
                    // Volume 0.5" sets "Music Volume" to 0.5.
                    Set(string.Join(" ", words.Skip(1).SkipLast(1)), words.Last());
                    break;
                case "press":
                    Press(words);
                    break;
                case "axis":
                    Axis(rest);
                    break;
                case "wait":
                    if (Number(rest, "SECONDS") is float seconds)
                    {
                        // Rounds to the nearest frame, with ties to even: 0.5 s runs 30 frames,
                        // 0.01 s (0.6 of a frame) runs 1, and about 1/120 s or less runs none.
                        RunFrames((int)Math.Round(seconds / FrameLength));
                        output.WriteLine("waited " + rest + " s");
                    }
                    break;
                case "send":
                    // "send Main Camera Shake" sends Shake to "Main Camera", because the method is
                    // always the last word.
                    Send(string.Join(" ", words.Skip(1).SkipLast(1)), words.Last());
                    break;
                case "show":
                    Show(rest);
                    break;
                default:
                    output.WriteLine($"unknown command '{command}': the commands are look, click, type, set, press, axis, wait, send and show");
                    break;
            }
        }

        /// <summary>
        /// "  click  Play Game " gives ("click", "Play Game"), and with no space the tail is "".
        /// </summary>
        static (string head, string tail) Cut(string s)
        {
            s = s.Trim();
            int space = s.IndexOf(' ');
            return space < 0 ? (s, "") : (s.Substring(0, space), s.Substring(space + 1).Trim());
        }

        float? Number(string s, string what)
        {
            // Invariant culture makes the dot the decimal sign on every machine, so "0.5" parses
            // and "0,5" is rejected.
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                return value;
            }
            output.WriteLine($"{what} must be a number, not '{s}'");
            return null;
        }

        int? Count(string[] words, int index)
        {
            if (words.Length <= index)
            {
                return 1;
            }
            if (int.TryParse(words[index], out int n) && n > 0)
            {
                return n;
            }
            output.WriteLine($"N must be a whole number of frames, not '{words[index]}'");
            return null;
        }

        // What the screen shows: the active objects under each Canvas, top of the screen first.
        void Look()
        {
            output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (GameObject canvas in PlayerLoop.objects.Where(g => g.name == "Canvas" && g.transform.parent == null && g.activeInHierarchy).ToList())
            {
                foreach (Transform panel in Shown(canvas.transform))
                {
                    Print(panel, 0);
                }
            }
        }

        void Print(Transform t, int depth)
        {
            string value = Value(t.gameObject);
            // Panels at depth 0 always print, while deeper objects print only when Value finds
            // something. The walk still goes through the skipped ones, so indentation keeps true
            // depth: Canvas > Menu > Row > Play with a Button prints "Menu" and then "    Play
            // [button]".
            if (value != null || depth == 0)
            {
                output.WriteLine(new string(' ', 2 * depth) + t.name + (value == null ? "" : " " + value));
            }
            foreach (Transform child in Shown(t))
            {
                Print(child, depth + 1);
            }
        }

        // A CanvasGroup at alpha 0 hides what is under it.
        static IEnumerable<Transform> Shown(Transform t) => t.children
            .Where(c => c.gameObject.activeSelf && (c.gameObject.GetComponent<CanvasGroup>()?.alpha ?? 1) > 0)
            .OrderByDescending(c => c.position.y);

        static string Value(GameObject g)
        {
            var parts = new List<string>();
            if (g.GetComponent<Button>() is Button button)
            {
                parts.Add(button.interactable ? "[button]" : "[button, not interactable]");
            }
            if (g.GetComponent<InputField>() is InputField field)
            {
                parts.Add($"[input] \"{field.text}\"");
            }
            if (g.GetComponent<Slider>() is Slider slider)
            {
                parts.Add("[slider] " + Format(slider.value));
            }
            if (g.GetComponent<Toggle>() is Toggle toggle)
            {
                parts.Add("[toggle] " + toggle.isOn);
            }
            if (g.GetComponent<Text>() is Text text)
            {
                parts.Add($"\"{text.text}\"");
            }
            if (g.GetComponent<Image>() is Image image)
            {
                parts.Add("[image] " + Format(image.fillAmount));
            }
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }

        /// <summary>
        /// The Canvas root itself is left out, and objects must be active through the whole
        /// hierarchy. CanvasGroup alpha is not checked here, unlike in Look.
        /// </summary>
        static IEnumerable<GameObject> OnScreen() => PlayerLoop.objects.Where(g =>
        {
            Transform root = g.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            return root != g.transform && root.name == "Canvas" && g.activeInHierarchy;
        });

        // A button is found by its name or by the text of a label on it.
        void Click(string name)
        {
            // An object matches by its own name, or when any Text in its subtree (itself included)
            // equals name, so a button is found through a label on a child. Of the matches that
            // carry a Button, the last in PlayerLoop.objects is used.
            Button button = OnScreen().Where(g => g.name == name || g.Tree().Any(p => p.GetComponent<Text>()?.text == name))
                .Select(g => g.GetComponent<Button>()).LastOrDefault(b => b != null);
            if (button == null)
            {
                output.WriteLine($"no button '{name}' on the screen");
                return;
            }
            output.WriteLine(button.Press() ? "clicked " + name : name + " can't be clicked now");
            RunFrames(1);
        }

        void TypeInto(string name, string text)
        {
            InputField field = OnScreen().Where(g => g.name == name).Select(g => g.GetComponent<InputField>()).LastOrDefault(f => f != null);
            if (field == null)
            {
                output.WriteLine($"no input field '{name}' on the screen");
                return;
            }
            // The text is set in one step, and then onEndEdit is raised with it, as when a user
            // finishes typing; a frame runs after that.
            field.text = text;
            field.onEndEdit.Invoke(text);
            output.WriteLine($"typed \"{text}\" into {name}");
            RunFrames(1);
        }

        void Set(string name, string value)
        {
            GameObject g = OnScreen().LastOrDefault(o => o.name == name && (o.GetComponent<Slider>() != null || o.GetComponent<Toggle>() != null));
            if (g == null)
            {
                output.WriteLine($"no slider or toggle '{name}' on the screen");
                return;
            }
            // An object with both a Slider and a Toggle is treated as a slider. Toggles take
            // "true" or "false" in any letter case, as bool.TryParse allows, and bad input prints
            // a message and runs no frame.
            if (g.GetComponent<Slider>() is Slider slider)
            {
                if (Number(value, "VALUE") is not float number)
                {
                    return;
                }
                slider.value = number;
            }
            else if (bool.TryParse(value, out bool on))
            {
                g.GetComponent<Toggle>().isOn = on;
            }
            else
            {
                output.WriteLine($"VALUE must be true or false, not '{value}'");
                return;
            }
            output.WriteLine($"set {name} to {value}");
            RunFrames(1);
        }

        void Press(string[] words)
        {
            // Key names are matched ignoring case, so "space" gives Space. With no key word,
            // ElementAtOrDefault gives null and nothing matches. Holding the key is left to
            // PlayerLoop, so this command runs no frame.
            string keyName = Enum.GetNames<KeyCode>().FirstOrDefault(k => k.Equals(words.ElementAtOrDefault(1), StringComparison.OrdinalIgnoreCase));
            if (keyName == null)
            {
                output.WriteLine($"'{string.Join(" ", words.Skip(1))}' is not a key: give a KeyCode name such as W, Space or Mouse0");
            }
            else if (Count(words, 2) is int frames)
            {
                KeyCode key = Enum.Parse<KeyCode>(keyName);
                PlayerLoop.Hold(key, frames);
                output.WriteLine($"{key} is held for the coming {frames} frame(s)");
            }
        }

        void Axis(string rest)
        {
            // Adding a space after both sides makes only whole names match: "Mouse X 0.5 3" finds
            // "Mouse X" with words ["0.5", "3"], but "Mouse Xx 1" finds none.
            string name = Axes.FirstOrDefault(a => (rest + " ").StartsWith(a + " "));
            string[] words = rest.Substring(name?.Length ?? 0).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (name == null)
            {
                output.WriteLine($"no input axis in '{rest}': the axes are {string.Join(", ", Axes)}");
            }
            else if (Number(words.FirstOrDefault() ?? "", "VALUE") is float value && Count(words, 1) is int frames)
            {
                PlayerLoop.HoldAxis(name, value, frames);
                output.WriteLine($"{name} is held at {Format(value)} for the coming {frames} frame(s)");
            }
        }

        // Objects are found by name, or by the last part of a name that is a Resources path.
        static List<GameObject> Named(string name)
        {
            // An exact name always wins, so "show Door" finds "Props/Door" only when nothing is
            // named "Door". Inactive objects are included in both searches.
            List<GameObject> found = PlayerLoop.objects.Where(g => g.name == name).ToList();
            return found.Count > 0 ? found : PlayerLoop.objects.Where(g => g.name.Split('/').Last() == name).ToList();
        }

        // As an animation event does: calls the method on the scripts of the object.
        void Send(string name, string method)
        {
            List<GameObject> active = Named(name).Where(g => g.activeInHierarchy).ToList();
            // Across all MonoBehaviours on the active matches, the first one with a public,
            // parameterless instance method of that name is the only one called. Inherited methods
            // count, and overloads that take parameters are passed over.
            var target = active.SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Select(c => (script: c, call: c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, System.Type.EmptyTypes)))
                .FirstOrDefault(t => t.call != null);
            if (target.call == null)
            {
                output.WriteLine(active.Count > 0 ? $"{name} has no script with a method {method}" : $"no active object '{name}'");
                return;
            }
            PlayerLoop.Guard(() => target.call.Invoke(target.script, null));
            output.WriteLine($"sent {method} to {name}");
            RunFrames(1);
        }

        void Show(string name)
        {
            List<GameObject> found = Named(name);
            if (found.Count == 0)
            {
                output.WriteLine($"no object '{name}'");
            }
            foreach (GameObject g in found)
            {
                output.WriteLine($"{g.name}: {(g.activeInHierarchy ? "active" : "inactive")}, position {g.transform.position}, rotation {g.transform.eulerAngles}"
                    + (g.transform.childCount > 0 ? ", children " + Format(g.transform.children.Select(c => c.name).ToList()) : ""));
                foreach (Component c in g.components)
                {
                    string state = c switch
                    {
                        MonoBehaviour script => string.Join(", ", c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                            .Select(f => f.Name + " = " + Format(f.GetValue(script)))),
                        Animator animator => string.Join(", ", animator.parameters.Select(p => p.Key + " = " + Format(p.Value))),
                        AudioSource audio => $"clip = {Format(audio.clip)}, volume = {Format(audio.volume)}, mute = {audio.mute}, loop = {audio.loop}, playing = {audio.playing}",
                        CanvasGroup group => $"alpha = {Format(group.alpha)}, interactable = {group.interactable}",
                        _ => null,
                    };
                    if (state != null)
                    {
                        output.WriteLine($"  {c.GetType().Name}: {state}");
                    }
                }
                if (Value(g) is string value)
                {
                    output.WriteLine("  " + value);
                }
            }
        }

        /// <summary>
        /// The arms are tried in order. A live component with a shown value prints its object's
        /// name and that value, any other engine object prints its name, and a destroyed one prints
        /// "null". Floats keep up to three decimals (1/3 gives "0.333"), strings are quoted, and
        /// arrays and lists are formatted item by item.
        /// </summary>
        static string Format(object value) => value switch
        {
            null => "null",
            Component c when c && Value(c.gameObject) is string shown => c.name + " " + shown,
            UnityEngine.Object o => o ? o.name : "null",
            float f => f.ToString("0.###", CultureInfo.InvariantCulture),
            string s => $"\"{s}\"",
            IList list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
            _ => Convert.ToString(value, CultureInfo.InvariantCulture),
        };
    }
}
