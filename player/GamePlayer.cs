/*
 * Runs the game without a window and carries out typed commands, reporting to the writer given at
 * construction. Start clears the game assembly's static state, registers the scenes, seeds the
 * Host, loads the first scene and runs one frame. Execute splits a line into words and dispatches
 * it to frame stepping, simulated mouse and key input, SendMessage calls, dumps of the visible
 * texts, the board or a preference. Every simulated frame goes through Step, which advances the
 * Host and then lets Scenes fire the animation events that frame completed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace FantasyJourney.Player
{
    // Runs the game through the engine stand-in and carries out the player's commands.
    public class GamePlayer
    {
        readonly TextWriter output;

        public GamePlayer(TextWriter output)
        {
            this.output = output;
        }

        public void Start(int seed = 0)
        {
            // The statics go first, so that Register and the scene load below start from the
            // game's first values and not from a previous run's.
            ResetStatics(typeof(MyNamespace.InGameManager).Assembly);
            Host.Reset();
            Scenes.Register();
            Host.Seed(seed);
            Host.LoadScene(Scenes.First);
            Host.Frame();
        }

        // A start is a new process: the game's static fields go back to their first values (a no-op on the first start;
        // tests start the game many times in one process).
        static void ResetStatics(System.Reflection.Assembly game)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            foreach (var type in game.GetTypes())
            {
                // A field of an open generic type has no storage, so SetValue on it would throw.
                if (type.ContainsGenericParameters) continue;
                foreach (var f in type.GetFields(flags))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                // A type without an initializer keeps the defaults just set.
                if (type.TypeInitializer == null) continue;
                // ConstructorInfo.Invoke does not run a static constructor again; a call from IL does
                var run = new System.Reflection.Emit.DynamicMethod("reset", null, Type.EmptyTypes, type.Module, true);
                var il = run.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                ((Action)run.CreateDelegate(typeof(Action)))();
            }
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same under any system locale.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // One command; false on quit.
        public bool Execute(string line)
        {
            // words split at spaces; "a name with spaces" stays one word
            var parts = System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|\\S+")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            // Empty lines and lines starting with "#" are comments: skipped, and the run goes on.
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            switch (parts[0])
            {
                case "frames": Run(int.Parse(parts[1])); break;
                case "wait": Wait(F(parts[1])); break;
                case "click": Click(new Vector3(F(parts[1]), F(parts[2]), 0)); break;
                case "drag": Drag(new Vector3(F(parts[1]), F(parts[2]), 0), new Vector3(F(parts[3]), F(parts[4]), 0)); break;
                // The key name is matched without case ("space" finds KeyCode.Space).
                case "key": Host.KeyPress((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true)); Run(2); break;
                // Words after the method are joined back with single spaces, so `button Canvas
                // LoadScene Main Menu` sends "Main Menu"; with no fourth word the argument is
                // null.
                case "button": Button(parts[1], parts[2], parts.Length > 3 ? string.Join(" ", parts.Skip(3)) : null); break;
                case "screen": Screen(); break;
                case "board": Scenes.Board(output); break;
                case "prefs": output.WriteLine(parts[1] + " = " + Pref(parts[1])); break;
                case "quit": return false;
                default: output.WriteLine("unknown command: " + parts[0]); break;
            }
            // A command can also end the run by making the game ask to quit.
            return !Host.QuitRequested;
        }

        public void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public void Wait(float seconds)
        {
            // Frames are counted at 60 per second and rounded up: 0.5 s runs 30 frames, 0.01 s
            // runs one, 0 runs none.
            Run(Mathf.CeilToInt(seconds * 60f));
        }

        void Step()
        {
            Host.Frame();
            // Events are checked after the Host's frame, so they see the state that frame left.
            Scenes.AfterFrame();
        }

        static Vector3 ToScreen(Vector3 world)
        {
            var cam = Camera.main;
            // Without a main camera the coordinates are taken as screen coordinates as they are.
            return cam != null ? cam.WorldToScreenPoint(world) : world;
        }

        public void Click(Vector3 world)
        {
            var p = ToScreen(world);
            Host.MouseDown(p);
            Step();
            Host.MouseUp(p);
            // After the release, two more frames let the game act on the click before the next
            // command.
            Run(2);
        }

        public void Drag(Vector3 from, Vector3 to)
        {
            var a = ToScreen(from);
            var b = ToScreen(to);
            Host.MouseDown(a);
            Step();
            // Six moves, each followed by a frame: from screen x 0 to 6 the pointer passes x 1, 2,
            // ..., 6, ending exactly on the release point.
            for (int i = 1; i <= 6; i++)
            {
                Host.MouseMove(Vector3.Lerp(a, b, i / 6f));
                Step();
            }
            Host.MouseUp(b);
            Run(2);
        }

        // What a UI button wired in the scene does: SendMessage(method, arg) to the named object.
        public void Button(string objectName, string method, string arg)
        {
            var target = Find(objectName);
            if (target == null) { output.WriteLine("no object " + objectName); return; }
            // a scene's button is wired to that scene's objects; the services kept from another scene (the billing,
            // offer wall and ZenvirixCMS, which the device's callbacks reach) are wired to none
            if (Host.IsKept(target)) { output.WriteLine(objectName + " is kept from another scene: no button reaches it"); return; }
            Host.Run(() => Send(target, method, arg));
            Step();
        }

        static void Send(GameObject target, string method, string arg)
        {
            // An integer word is sent as int only when some method of that name takes one int;
            // otherwise "true"/"false" become a bool, and anything else stays a string, so "3"
            // reaches a string method as "3".
            if (arg == null) target.SendMessage(method);
            else if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) && HasParameter(target, method, typeof(int))) target.SendMessage(method, i);
            else if (arg == "true" || arg == "false") target.SendMessage(method, arg == "true");
            else target.SendMessage(method, arg);
        }

        static bool HasParameter(GameObject target, string method, Type type)
        {
            // Public and private instance methods of every MonoBehaviour on the object are
            // searched.
            foreach (var c in target.GetComponents<MonoBehaviour>())
            {
                foreach (var m in c.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    var ps = m.GetParameters();
                    if (m.Name == method && ps.Length == 1 && ps[0].ParameterType == type) return true;
                }
            }
            return false;
        }

        // A live object by name or path, searched without making blank objects.
        public static GameObject Find(string name)
        {
            // Roots are searched in the Host's order and depth first; the first match wins.
            foreach (var root in Host.Roots)
            {
                var t = Find(root.transform, name);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        static Transform Find(Transform t, string name)
        {
            // An inactive object hides its whole subtree from the search.
            if (!t.gameObject.activeSelf) return null;
            // A name matches either the object's own name or its full path from the root, such as
            // "Canvas/QuestLog/Window".
            if (t.name == name || Path(t) == name) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                var found = Find(t.GetChild(i), name);
                if (found != null) return found;
            }
            return null;
        }

        static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        public void Screen()
        {
            output.WriteLine("scene: " + Host.SceneName);
            foreach (var root in Host.Roots) Print(root.transform);
        }

        void Print(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            // a panel whose animator was told to close has played its closing animation: nothing of it is seen
            foreach (var animator in t.gameObject.GetComponents<Animator>())
                if (Host.AnimatorParameter(animator, "IsOpen") is false) return;
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                // A disabled Text or an empty one prints nothing; a TextMesh prints whenever it
                // has text.
                if (c is UnityEngine.UI.Text text && text.enabled && !string.IsNullOrEmpty(text.text)) output.WriteLine(Path(t) + ": " + text.text);
                else if (c is TextMesh mesh && !string.IsNullOrEmpty(mesh.text)) output.WriteLine(Path(t) + ": " + mesh.text);
            }
            for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i));
        }

        public static string Pref(string key)
        {
            if (!UnityEngine.PlayerPrefs.HasKey(key)) return "(none)";
            var s = UnityEngine.PlayerPrefs.GetString(key);
            // A non-empty string wins; otherwise the key is read as int and as float.
            if (!string.IsNullOrEmpty(s)) return s;
            int i = UnityEngine.PlayerPrefs.GetInt(key);
            float f = UnityEngine.PlayerPrefs.GetFloat(key);
            // A stored 7 prints "7", a stored 2.5 reads as int 0 and prints "2.5", and a stored 0
            // prints "0".
            return i != 0 || f == 0 ? i.ToString(CultureInfo.InvariantCulture) : f.ToString(CultureInfo.InvariantCulture);
        }
    }
}
