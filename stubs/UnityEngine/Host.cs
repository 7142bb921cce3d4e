// Stand-in for the Unity player loop and screen: the host registers scene builders, then plays
// frames (60 a second) and takes typed commands: click, hold, type, key, wait and show.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        const double FrameTime = 1.0 / 60;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), keysDelivered = new HashSet<KeyCode>();
        internal static double time;
        internal static string nextScene;
        internal static AsyncOperation sceneLoad;
        internal static bool building, quit;

        // Frames pause to keep real time in the console runner; tests run them at once.
        static bool realTime;

        public static bool HasQuit => quit;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Takes the object out of the scene: it never wakes and serves as a prefab.</summary>
        public static void Prefab(GameObject go)
        {
            roots.Remove(go);
            go.prefab = true;
        }

        /// <summary>Destroys every object, kept ones too, and loads the scene.</summary>
        public static void Start(string scene)
        {
            roots.ToList().ForEach(go => go.Kill());
            coroutines.Clear();
            keysDelivered.Clear();
            quit = false;
            SceneManager.LoadSceneAsync(scene);
            Frames(0.05f);
        }

        /// <summary>Reads commands until the input ends or Application.Quit, playing frames between them.</summary>
        public static void Run(TextReader input)
        {
            realTime = true;
            var lines = new ConcurrentQueue<string>();
            bool ended = false;
            new Thread(() =>
            {
                for (string line; (line = input.ReadLine()) != null;)
                {
                    lines.Enqueue(line);
                }
                ended = true;
            }) { IsBackground = true }.Start();
            while (!quit)
            {
                if (lines.TryDequeue(out string line))
                {
                    try
                    {
                        Console.Write(Command(line));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
                else if (ended && lines.IsEmpty)
                {
                    return;
                }
                else
                {
                    Frames((float)FrameTime);
                }
            }
        }

        /// <summary>Runs one typed command, then a few frames; returns what `show` prints.</summary>
        public static string Command(string line)
        {
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string Arg(int index) => words.Length > index ? words[index] : null;
            string shown = "";
            switch (Arg(0))
            {
                case null:
                    return shown;
                case "click":
                    // Handlers run only on the clicked object's own components, in the order Down,
                    // Up, Click. Unity's event system would test which object the pointer hits and
                    // pass the event up to the nearest parent that handles it.
                    GameObject clicked = Required(Arg(1));
                    var click = new PointerEventData();
                    if (Arg(2) != null)
                    {
                        click.button = Enum.Parse<PointerEventData.InputButton>(Arg(2), true);
                    }
                    Down(clicked, click);
                    Up(clicked, click);
                    break;
                case "hold":
                    GameObject held = Required(Arg(1));
                    var hold = new PointerEventData();
                    Down(held, hold);
                    Frames(float.Parse(Arg(2), CultureInfo.InvariantCulture));
                    Up(held, hold);
                    break;
                case "type":
                    Required(Arg(1)).GetComponent<InputField>().text = Arg(2) ?? "";
                    break;
                case "key":
                    // A key gives only a key-up, seen in the next frame; there is no pressed or
                    // held state like Unity's GetKeyDown and GetKey.
                    keysDelivered.Add(Enum.Parse<KeyCode>(Arg(1), true));
                    break;
                case "wait":
                    Frames(float.Parse(Arg(1), CultureInfo.InvariantCulture));
                    break;
                case "show":
                    shown = Show(Arg(1));
                    break;
                default:
                    throw new ArgumentException("unknown command " + Arg(0));
            }
            Frames(0.05f);
            return shown;
        }

        /// <summary>The first active object of that name, or of a path a/b/c ending there.</summary>
        public static GameObject Find(string path) => roots.ToArray().Select(go => Find(go, go.name, path)).FirstOrDefault(go => go is not null);

        static GameObject Required(string path) => Find(path) ?? throw new ArgumentException("no active object " + path);

        static GameObject Find(GameObject go, string at, string path)
        {
            if (!go.activeInHierarchy)
            {
                return null;
            }
            if (at == path || at.EndsWith("/" + path))
            {
                return go;
            }
            return go.transform.children.Select(child => Find(child.gameObject, at + "/" + child.gameObject.name, path)).FirstOrDefault(found => found is not null);
        }

        static void Down(GameObject go, PointerEventData data)
        {
            go.components.OfType<IPointerDownHandler>().ToList().ForEach(handler => Safely(() => handler.OnPointerDown(data)));
        }

        static void Up(GameObject go, PointerEventData data)
        {
            go.components.OfType<IPointerUpHandler>().ToList().ForEach(handler => Safely(() => handler.OnPointerUp(data)));
            go.components.OfType<IPointerClickHandler>().ToList().ForEach(handler => Safely(() => handler.OnPointerClick(data)));
        }

        /// <summary>Every active object (or those under NAME), one a line, indented by depth.</summary>
        static string Show(string name)
        {
            var text = new StringBuilder();
            GameObject[] tops = name == null ? roots.ToArray() : new[] { Required(name) };
            foreach (GameObject top in tops)
            {
                Print(text, top, 0);
            }
            return text.ToString();
        }

        static void Print(StringBuilder text, GameObject go, int depth)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            text.Append(' ', depth * 2).Append(go.name);
            foreach (string state in go.components.Select(component => component.Describe()).Where(state => state != null))
            {
                text.Append(' ').Append(state);
            }
            text.AppendLine();
            go.transform.children.ForEach(child => Print(text, child.gameObject, depth + 1));
        }

        static void Frames(float seconds)
        {
            // Seconds round to whole frames: wait 0.1 plays 6 frames, and anything under half a
            // frame plays none.
            for (int count = (int)Math.Round(seconds / FrameTime); count > 0 && !quit; count--)
            {
                Frame();
                if (realTime)
                {
                    Thread.Sleep(16);
                }
            }
        }

        static void Frame()
        {
            // Time moves a fixed 1/60 s each frame however long the frame really took, where
            // Unity's time follows the clock.
            time += FrameTime;
            keysUp = keysDelivered;
            keysDelivered = new HashSet<KeyCode>();
            var live = new List<Component>();
            roots.ToList().ForEach(go => Collect(go, live));
            foreach (Component component in live.Where(c => !c.started).ToList())
            {
                if (Live(component))
                {
                    component.started = true;
                    Send(component, "Start");
                }
            }
            foreach (Component component in live)
            {
                if (Live(component))
                {
                    Send(component, "Update");
                }
            }
            coroutines.ToList().ForEach(coroutine => coroutine.Step());
            if (nextScene != null)
            {
                SwitchScene();
            }
        }

        static bool Live(Component component) => !component.destroyed && component.enabledNow && component.gameObject.activeInHierarchy;

        static void Collect(GameObject go, List<Component> live)
        {
            if (go.activeInHierarchy)
            {
                live.AddRange(go.components.Where(component => component.enabledNow));
                go.transform.children.ForEach(child => Collect(child.gameObject, live));
            }
        }

        // Every object that DontDestroyOnLoad did not keep goes; the new scene all wakes before any Start.
        static void SwitchScene()
        {
            string name = nextScene;
            nextScene = null;
            roots.Where(go => !go.kept).ToList().ForEach(go => go.Kill());
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            roots.ToList().ForEach(go => go.Activate());
            sceneLoad.done = true;
        }

        internal static void Send(Component component, string message)
        {
            var key = (component.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            if (method != null)
            {
                Safely(() => method.Invoke(component, null));
            }
        }

        /// <summary>As under the engine, an exception in a script is logged and play goes on.</summary>
        internal static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
            }
        }
    }
}
