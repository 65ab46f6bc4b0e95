// Stands in for the Unity player around the scripts: scene loading, the frame loop and the host's typed input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class Host
    {
        public static TextWriter Out = Console.Out;
        public static bool RealTime;
        public static event Action OnFrame;
        public static event Action OnReset;

        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static bool quitRequested;
        static bool ended;
        /// <summary>
        /// Every frame advances time by exactly this step, however long it really took, whereas
        /// Unity's player measures each frame's deltaTime from the clock.
        /// </summary>
        const float FrameTime = 1f / 60f;
        static double nextFrameAt;

        static partial void PointerClick(GameObject target, Vector2? point);
        static partial void PointerPress(GameObject target);
        static partial void PointerRelease(GameObject target);
        static partial void PointerDrag(GameObject target, Vector2 delta);
        static partial void GestureDrag(GameObject target, Vector2 delta);
        static partial void PointerScroll(float amount);
        static partial void GestureScroll(float amount);
        static partial void TypeText(GameObject target, string text);
        static partial void Choose(GameObject target, int value);
        static partial void Show();
        static partial void Inspect(GameObject target, string path);

        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            quitRequested = ended = false;
            OnReset?.Invoke();
        }

        public static void BeginScene()
        {
            Engine.loading = true;
            Engine.sceneObjects = new List<GameObject>();
        }

        // As the scene's deserializer: null serialized fields get blank values, then Awake/OnEnable run.
        public static void EndScene()
        {
            List<GameObject> objects = Engine.sceneObjects ?? new List<GameObject>();
            Engine.sceneObjects = null;
            foreach (GameObject go in objects)
                foreach (Component c in go.components.ToArray())
                    Fill(c, c, 0);
            Engine.loading = false;
            foreach (GameObject root in Engine.roots.ToArray())
                if (!root.destroyed && root.activeInHierarchy) Engine.Activate(root);
        }

        /// <summary>
        /// Nesting is filled only three levels deep here, while Unity's serializer goes on to a
        /// limit of ten levels.
        /// </summary>
        const int FillDepth = 3;

        static void Fill(Component owner, object target, int depth)
        {
            foreach (FieldInfo f in Serialization.SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (depth >= FillDepth || t.IsAbstract || t.IsInterface) continue;
                else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    GameObject child = new GameObject(f.Name, owner.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
                    child.transform.SetParent(owner.transform, false);
                    if (t == typeof(GameObject)) value = child;
                    else
                    {
                        value = child.AddComponent(t);
                        foreach (Component c in child.components.ToArray()) Fill(c, c, depth + 1);
                    }
                }
                else if (Serialization.IsSerializableClass(t))
                {
                    value = Activator.CreateInstance(t, true);
                    Fill(owner, value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Engine.RunStarts();
            Engine.RunUpdates(false);
            OnFrame?.Invoke();
            Engine.RunCoroutines(false);
            Engine.RunUpdates(true);
            Engine.RunCoroutines(true);
            Engine.ProcessDestroys();
            if (quitRequested) End();
        }

        public static void ApplicationPause(bool paused) { Engine.ApplicationPause(paused); }

        // The player ends as Unity ends it: OnApplicationQuit, then every object's OnDisable and OnDestroy, then the
        // host's Quit.
        static void End()
        {
            if (ended) return;
            ended = quitRequested = true;
            Engine.Quit();
            Out.WriteLine("Quit");
        }

        // One frame of 1/60 s; in real time it waits for its turn, otherwise it sleeps briefly so other threads run.
        static void Tick()
        {
            Frame(FrameTime);
            if (!RealTime) { Thread.Sleep(1); return; }
            double now = clock.Elapsed.TotalSeconds;
            nextFrameAt += FrameTime;
            if (nextFrameAt < now - 0.1) nextFrameAt = now;
            if (nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
        }

        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Tick();
        }

        public static bool WaitUntil(Func<bool> condition, float timeoutSeconds)
        {
            double end = clock.Elapsed.TotalSeconds + timeoutSeconds;
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > end) return false;
                Tick();
            }
            return true;
        }

        public static void Run(TextReader input)
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            while (!quitRequested)
            {
                if (lines.TryTake(out string line))
                {
                    if (!Execute(line)) break;
                }
                else if (lines.IsCompleted) break;
                else Tick();
            }
            End();
        }

        // PATH as GameObject.Find takes it (inactive objects too where asked); PATH#N on a segment: the N-th (from 1) of
        // the active same-named objects there, such as a prefab's clones.
        static GameObject Target(string path, bool inactive = false)
        {
            string[] parts = path.Split('/');
            int[] nth = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                int hash = parts[i].LastIndexOf('#');
                if (hash > 0 && int.TryParse(parts[i].Substring(hash + 1), out nth[i])) parts[i] = parts[i].Substring(0, hash);
            }
            foreach (GameObject go in Engine.AllObjects(inactive))
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i] && (nth[i] <= 0 || Nth(t.parent, parts[i], nth[i]) == t.gameObject)) { t = t.parent; i--; }
                if (i < 0) return go;
            }
            Out.WriteLine("No object: " + path);
            return null;
        }

        // Among the children of parent (the roots where it is null).
        static GameObject Nth(Transform parent, string name, int n)
        {
            int count = parent == null ? Engine.roots.Count : parent.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject child = parent == null ? Engine.roots[i] : parent.GetChild(i).gameObject;
                if (child.activeSelf && child.name == name && --n == 0) return child;
            }
            return null;
        }

        static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

        public static bool Execute(string commandLine)
        {
            string line = commandLine.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            GameObject target;
            try
            {
                switch (command)
                {
                    case "quit":
                        End();
                        return false;
                    case "click":
                        // click PATH X Y: at that point of the object's rect, from its bottom-left corner.
                        Vector2? point = null;
                        if (words.Length > 2 && float.TryParse(words[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                            && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                        {
                            point = new Vector2(x, y);
                            rest = string.Join(" ", words, 0, words.Length - 2);
                        }
                        if ((target = Target(rest)) != null) PointerClick(target, point);
                        break;
                    case "press":
                        if ((target = Target(rest)) != null) PointerPress(target);
                        break;
                    case "release":
                        if ((target = Target(rest)) != null) PointerRelease(target);
                        break;
                    case "drag":
                        if (words.Length < 3) goto default;
                        Vector2 delta = new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1]));
                        if ((target = Target(string.Join(" ", words, 0, words.Length - 2))) != null)
                        {
                            PointerDrag(target, delta);
                            GestureDrag(target, delta);
                        }
                        break;
                    case "scroll":
                        float amount = Number(rest);
                        Input.Scroll(amount);
                        PointerScroll(amount);
                        GestureScroll(amount);
                        Tick();
                        break;
                    case "type":
                        if (words.Length < 1) goto default;
                        if ((target = Target(words[0])) != null) TypeText(target, rest.Substring(words[0].Length).Trim());
                        break;
                    case "choose":
                        if (words.Length < 2) goto default;
                        if ((target = Target(string.Join(" ", words, 0, words.Length - 1))) != null)
                            Choose(target, int.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
                        break;
                    case "key":
                        if (!Enum.TryParse(rest, true, out KeyCode key)) { Out.WriteLine("No key: " + rest); break; }
                        Input.PressKey(key);
                        Tick();
                        Tick();
                        break;
                    case "send":
                        if (words.Length < 2) goto default;
                        if ((target = Target(words[0])) != null)
                        {
                            string arg = words.Length > 2 ? rest.Substring(rest.IndexOf(words[1], words[0].Length, StringComparison.Ordinal) + words[1].Length).Trim() : null;
                            target.SendMessage(words[1], arg);
                        }
                        break;
                    case "wait":
                        Wait(Number(rest));
                        break;
                    case "show":
                        Show();
                        break;
                    case "inspect":
                        if ((target = Target(rest, true)) != null) Inspect(target, rest);
                        break;
                    case "pause":
                        ApplicationPause(bool.Parse(rest));
                        break;
                    case "follow":
                        if (!iOSInternal.Follow(rest)) Out.WriteLine("follow: no web view shown");
                        break;
                    default:
                        Out.WriteLine("Unknown command: " + line);
                        break;
                }
            }
            catch (FormatException) { Out.WriteLine("Bad command: " + line); }
            return true;
        }
    }
}
