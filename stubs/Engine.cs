// Stand-in for the Unity player's loop: frames on a simulated clock (Start, Update, due Invokes,
// LateUpdate), messages sent to scripts by name, and a reader of typed commands that does what
// the scene's buttons and the engine would. Not part of Unity's API; the example and tests drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameSeconds = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loadingAsset;
        private static readonly List<(double due, MonoBehaviour target, string method)> _invokes = new List<(double, MonoBehaviour, string)>();

        /// <summary>Seconds on the stand-in's clock.</summary>
        public static double Time { get; private set; }

        public static bool QuitRequested { get; internal set; }

        /// <summary>Forgets the scene, the clock, the prefs (empty, in memory) and the stand-ins' state.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects)
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            _invokes.Clear();
            Time = 0;
            QuitRequested = false;
            UIRoot.list.Clear();
            Input.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            AndroidJavaClass.values.Clear();
            CmBillingAndroid.Instance = new CmBillingAndroid();
        }

        public static void Frame()
        {
            Time += FrameSeconds;
            Input.NextFrame();
            foreach (Behaviour behaviour in Live().Where(b => !b.started).ToList())
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            CallStarted("Update");
            foreach (var due in _invokes.Where(i => i.due <= Time + 1e-6).ToList())
            {
                _invokes.Remove(due);
                if (!due.target.destroyed) Call(due.target, due.method);
            }
            CallStarted("LateUpdate");
        }

        /// <summary>Calls the method on each started script that is still live when its turn comes.</summary>
        private static void CallStarted(string method)
        {
            foreach (Behaviour behaviour in Live().Where(b => b.started).ToList())
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) Call(behaviour, method);
            }
        }

        public static void Wait(double seconds)
        {
            double end = Time + seconds;
            while (Time < end - 1e-6) Frame();
        }

        /// <summary>
        /// Reads commands, one frame after each line, until the input ends or the game quits:
        /// `object/path Method args…`, `wait seconds`, `key KeyCode`, `show`.
        /// </summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null)
            {
                string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
                try
                {
                    if (words.Length == 0) continue;
                    else if (words[0] == "wait") Wait(double.Parse(words[1], CultureInfo.InvariantCulture));
                    else if (words[0] == "key") Input.pressed.Add(Enum.Parse<KeyCode>(words[1]));
                    else if (words[0] == "show") Show();
                    else if (words.Length < 2) Console.WriteLine("Usage: object/path Method args… | wait seconds | key KeyCode | show");
                    else if (Find(words[0], true) is not GameObject target) Console.WriteLine("No object " + words[0]);
                    else if (!Call(target, words[1], words.Skip(2).ToArray(), out object result)) Console.WriteLine("No method " + words[1] + " with " + (words.Length - 2) + " arguments on " + words[0]);
                    else if (result != null) Console.WriteLine("= " + result);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e));
                }
                Frame();
            }
        }

        /// <summary>An object by name or by path from an object of that name ("Popup/Table/0").</summary>
        internal static GameObject Find(string path, bool includeInactive)
        {
            string[] names = path.Split('/');
            foreach (GameObject start in objects.Where(o => o.name == names[0]).ToList())
            {
                GameObject found = start;
                foreach (string name in names.Skip(1))
                {
                    found = found?.transform.children.Select(c => c.gameObject).FirstOrDefault(c => c.name == name);
                }
                if (found is not null && (includeInactive || found.activeInHierarchy)) return found;
            }
            return null;
        }

        /// <summary>
        /// Calls a method of that name and argument count on each script of the object, as
        /// SendMessage does, strings converted to the parameter types; false if none has it.
        /// </summary>
        internal static bool Call(GameObject gameObject, string method, object[] args, out object result)
        {
            bool found = false;
            result = null;
            foreach (Behaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo info = FindMethod(behaviour.GetType(), method, args.Length);
                if (info == null) continue;
                found = true;
                result = info.Invoke(behaviour, info.GetParameters().Select((p, i) => args[i] is string s ? Convert(s, p.ParameterType) : args[i]).ToArray());
            }
            return found;
        }

        internal static void Call(Behaviour behaviour, string method)
        {
            FindMethod(behaviour.GetType(), method, 0)?.Invoke(behaviour, null);
        }

        internal static void Schedule(MonoBehaviour target, string method, float delay) => _invokes.Add((Time + delay, target, method));

        /// <summary>A string as a value of the type: "r,g,b,a" for a Color.</summary>
        internal static object Convert(string value, Type type)
        {
            if (type == typeof(Color))
            {
                float[] c = value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                return new Color(c[0], c[1], c[2], c[3]);
            }
            return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        private static MethodInfo FindMethod(Type type, string name, int count)
        {
            if (_methods.TryGetValue((type, name, count), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
            }
            return _methods[(type, name, count)] = found;
        }

        private static IEnumerable<Behaviour> Live() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Behaviour>().Where(b => b.enabled && b.awakened);

        /// <summary>Prints the active objects as a tree, with what each shows.</summary>
        private static void Show()
        {
            void Print(GameObject gameObject, string indent)
            {
                Transform t = gameObject.transform;
                string scale = t.localScale == Vector3.one ? "" : " scale " + t.localScale;
                Console.WriteLine(indent + gameObject.name + " " + t.localPosition + scale + string.Concat(gameObject.components.Select(c => c.Describe()).Where(d => d != null).Select(d => " [" + d + "]")));
                foreach (Transform child in t.children.Where(c => c.gameObject.activeInHierarchy)) Print(child.gameObject, indent + "  ");
            }
            foreach (GameObject root in objects.Where(o => o.transform.parent is null && o.activeInHierarchy)) Print(root, "");
        }
    }
}
