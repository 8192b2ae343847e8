// The host side of the engine stand-in: what Unity's player does for a game. It loads scene N and
// the prefabs and assets from data/ (SceneLoader.cs), runs frames of fixed length (Start, Update,
// coroutines, tweens, timed Destroy), delivers taps, holds, drags and UI clicks, and prints Debug.Log
// lines and script errors, counting the errors while the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public static Assembly GameAssembly;
        public static string DataDir;
        public const float FrameTime = 0.02f;
        public static int ErrorCount;
        public static readonly List<string> Errors = new List<string>();
        public static Action<string> Out = Console.WriteLine;
        public static int CurrentScene = -1;
        public static long FrameCount;

        internal static bool pointerOverUI;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        class Tw { public Transform t; public Vector3 from, to; public float start, duration; }
        static List<Tw> tweens = new List<Tw>();
        static int? pendingLoad;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Where the game's scripts are and where data/ lies; finds data/ upwards from here when null.</summary>
        public static void Init(Assembly game, string dataDir = null)
        {
            GameAssembly = game;
            if (dataDir == null)
            {
                var d = new DirectoryInfo(AppContext.BaseDirectory);
                while (d != null && !File.Exists(System.IO.Path.Combine(d.FullName, "data", "scene0.json"))) d = d.Parent;
                if (d == null) d = new DirectoryInfo(Directory.GetCurrentDirectory());
                dataDir = System.IO.Path.Combine(d.FullName, "data");
            }
            DataDir = dataDir;
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetLanguage(SystemLanguage? language) { Application.language = language; }

        // ---------------------------------------------------------------- scene
        public static void LoadScene(int index)
        {
            foreach (var g in roots.ToArray()) MarkDestroyed(g);
            roots.Clear(); behaviours.Clear(); startQueue.Clear(); coroutines.Clear(); destroyQueue.Clear(); tweens.Clear();
            pendingLoad = null;
            CurrentScene = index;
            var loader = new SceneLoader(DataDir);
            var loaded = loader.LoadScene(index);
            foreach (var g in loaded) roots.Add(g);
            foreach (var g in loaded) if (g.activeSelf) Activated(g);
            RunStarts();
        }
        internal static void RequestLoad(int index) { pendingLoad = index; }
        internal static bool IsSceneRoot(GameObject g) { return roots.Contains(g); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var r in roots.ToArray()) foreach (var g in Walk(r, true)) yield return g;
        }
        static IEnumerable<GameObject> Walk(GameObject g, bool extras)
        {
            yield return g;
            foreach (var c in g._transform.children.ToArray()) foreach (var x in Walk(c.go, extras)) yield return x;
            if (extras) foreach (var c in g._transform.extras.ToArray()) foreach (var x in Walk(c.go, extras)) yield return x;
        }

        // ---------------------------------------------------------------- frames
        public static void Step()
        {
            FrameCount++;
            // Every frame lasts exactly FrameTime (0.02 s) here, unlike Unity, where
            // Time.deltaTime varies with the real frame length.
            Time.deltaTime = FrameTime;
            RunStarts();
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.started && b.enabled && b.go.activeInHierarchy) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.stopped || c.done) continue;
                if (c.waitFor != null && !c.waitFor.done && !c.waitFor.stopped) continue;
                if (Time.time + 1e-4f < c.resumeAt || c.lastFrame == FrameCount) continue;
                c.waitFor = null;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.stopped || c.done);
            foreach (var t in tweens.ToArray())
            {
                if (t.t.destroyed) { tweens.Remove(t); continue; }
                float k = t.duration <= 0 ? 1 : Math.Min(1f, (Time.time + FrameTime - t.start) / t.duration);
                // The position moves linearly from start to end here, unlike DOTween, whose
                // default ease is OutQuad, so intermediate positions differ from the game's.
                t.t.position = t.from + (t.to - t.from) * k;
                if (k >= 1) tweens.Remove(t);
            }
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time + 1e-4f) { destroyQueue.Remove(d); DoDestroy(d.Key); }
            Time.time = (float)(FrameCount * (double)FrameTime);
            if (pendingLoad.HasValue) LoadScene(pendingLoad.Value);
        }

        public static void Run(float seconds)
        {
            long n = (long)Math.Round(seconds / FrameTime);
            for (long i = 0; i < n; i++) Step();
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in startQueue.ToArray())
                {
                    if (b.destroyed) { startQueue.Remove(b); continue; }
                    if (!b.enabled || !b.go.activeInHierarchy) continue;
                    startQueue.Remove(b);
                    b.started = true;
                    any = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void Activated(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (!behaviours.Contains(b)) behaviours.Add(b);
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (b.destroyed || !g.activeInHierarchy) return;
                if (b.enabled) Call(b, "OnEnable");
                if (!b.started && !startQueue.Contains(b)) startQueue.Add(b);
            }
            foreach (var t in g._transform.children.ToArray()) if (t.go.activeSelf) Activated(t.go);
            foreach (var t in g._transform.extras.ToArray()) if (t.go.activeSelf) Activated(t.go);
        }
        internal static void Deactivated(GameObject g)
        {
            // Deactivation only stops the coroutines of the scripts below the object here; Unity
            // also calls OnDisable on each enabled script, which this stub never does.
            foreach (var x in Walk(g, true))
                foreach (var c in x.components) if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
        }
        internal static void Enabled(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            Call(b, "OnEnable");
            if (!b.started && !startQueue.Contains(b)) startQueue.Add(b);
        }

        // ---------------------------------------------------------------- scripts
        static MethodInfo FindMethod(Type t, string name, int maxParams)
        {
            string key = t.FullName + ":" + name + ":" + maxParams;
            MethodInfo mi;
            if (methods.TryGetValue(key, out mi)) return mi;
            for (var x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(object); x = x.BaseType)
            {
                mi = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= maxParams)
                    .OrderBy(m => m.GetParameters().Length == maxParams ? 0 : 1).FirstOrDefault();
                if (mi != null) break;
            }
            methods[key] = mi;
            return mi;
        }

        internal static bool Call(MonoBehaviour b, string name)
        {
            var mi = FindMethod(b.GetType(), name, 0);
            if (mi == null) return false;
            var r = Invoke(b, mi, null);
            if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
            return true;
        }

        internal static object Invoke(object target, MethodInfo mi, object[] args)
        {
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return null;
        }

        static void Report(Exception e)
        {
            string where = "";
            var st = new System.Diagnostics.StackTrace(e, true);
            foreach (var f in st.GetFrames() ?? new System.Diagnostics.StackFrame[0])
            {
                var m = f.GetMethod();
                if (m != null && m.DeclaringType != null && m.DeclaringType.Assembly == GameAssembly)
                {
                    where = " at " + m.DeclaringType.Name + "." + m.Name + (f.GetFileLineNumber() > 0 ? ":" + f.GetFileLineNumber() : "");
                    break;
                }
            }
            Error(e.GetType().Name + ": " + e.Message + where);
        }

        public static void Error(string message)
        {
            ErrorCount++;
            Errors.Add(message);
            Out("ERROR: " + message);
        }
        internal static void Output(string line) { Out(line); }

        internal static void SendMessage(GameObject g, string method, object value, bool hasValue)
        {
            if (!g.activeInHierarchy) return;
            bool any = false;
            foreach (var c in g.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                var mi = FindMethod(b.GetType(), method, 1);
                if (mi == null) continue;
                any = true;
                var ps = mi.GetParameters();
                var r = Invoke(b, mi, ps.Length == 0 ? null : new object[] { hasValue ? value : null });
                if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
            }
            if (!any) Error("SendMessage " + method + " has no receiver! (" + g._transform.Path() + ")");
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var c in coroutines) if (c.owner == (object)b) c.stopped = true;
        }
        static void Advance(Coroutine c)
        {
            c.lastFrame = FrameCount;
            while (true)
            {
                if (c.stopped) return;
                if (c.owner.destroyed) { c.stopped = true; return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is WaitForSeconds) { c.resumeAt = Time.time + ((WaitForSeconds)y).seconds; return; }
                if (y is Coroutine) { c.waitFor = (Coroutine)y; c.resumeAt = 0; return; }
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.resumeAt = 0;
                return;
            }
        }

        internal static void AddTween(Transform t, Vector3 to, float duration)
        {
            // A new move drops any earlier tween on the same transform here, unlike DOTween, where
            // several tweens on one target run side by side until killed.
            tweens.RemoveAll(x => x.t == t);
            tweens.Add(new Tw { t = t, from = t.position, to = to, start = Time.time, duration = duration });
        }

        // ---------------------------------------------------------------- objects
        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        static void DoDestroy(Object obj)
        {
            if (obj.destroyed) return;
            var g = obj as GameObject;
            var c = obj as Component;
            if (g != null)
            {
                Reparent(g._transform, null, true);
                roots.Remove(g);
                MarkDestroyed(g);
            }
            else if (c != null && !(c is Transform))
            {
                // A destroyed script gets no OnDisable or OnDestroy call in this stub, unlike
                // Unity, which calls both on a script that had been awoken.
                c.go.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c); behaviours.Remove((MonoBehaviour)c); }
            }
            else obj.destroyed = true;
        }
        static void MarkDestroyed(GameObject g)
        {
            // Destroying a hierarchy only flags it and stops its scripts here; Unity also calls
            // OnDisable and OnDestroy on its scripts, which never happens in this stub.
            foreach (var x in Walk(g, true).ToList())
            {
                x.destroyed = true;
                foreach (var c in x.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c); behaviours.Remove((MonoBehaviour)c); startQueue.Remove((MonoBehaviour)c); }
                }
            }
        }

        internal static void Reparent(Transform t, Transform p, bool detachOnly)
        {
            if (t._parent != null) { t._parent.children.Remove(t); t._parent.extras.Remove(t); }
            else roots.Remove(t.go);
            t._parent = p;
            if (detachOnly) return;
            if (p != null) p.children.Add(t);
            else if (!t.go.isPrefab) roots.Add(t.go);
        }

        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var segs = name.Split('/');
            bool absolute = name.StartsWith("/");
            if (absolute) segs = segs.Skip(1).ToArray();
            IEnumerable<GameObject> starts = absolute ? roots.Where(r => r.name == segs[0])
                : SceneObjects().Where(g => g.name == segs[0]);
            foreach (var s in starts)
            {
                if (!s.activeInHierarchy) continue;
                var r = Descend(s, segs, 1, true);
                if (r != null) return r;
            }
            return null;
        }
        internal static GameObject Descend(GameObject g, string[] segs, int i, bool activeOnly)
        {
            if (i == segs.Length) return g;
            var t = g._transform;
            foreach (var c in t.children.Concat(t.extras).ToArray())
            {
                if (c.go.name != segs[i] || (activeOnly && !c.go.activeInHierarchy)) continue;
                var r = Descend(c.go, segs, i + 1, activeOnly);
                if (r != null) return r;
            }
            return null;
        }

        internal static bool IsBlankable(Type t)
        {
            return t.Assembly == typeof(Engine).Assembly && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
                && t != typeof(Transform) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                && t != typeof(Renderer) && t != typeof(Collider2D);
        }

        // ---------------------------------------------------------------- Instantiate
        internal static T Clone<T>(T original, Vector3? position, Transform parent) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and Components can be cloned in this stub, unlike Unity, where
            // Instantiate also copies other Objects such as a ScriptableObject.
            if (srcGo == null) throw new ArgumentException("Instantiate of " + original.GetType().Name + " is not supported by the stand-in");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(srcGo, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) SceneLoader.CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var g in Walk(copy, true)) g.isPrefab = false;
            Reparent(copy._transform, parent, false);
            if (position.HasValue) copy._transform.position = position.Value;
            if (copy.activeInHierarchy) Activated(copy);
            return (T)map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { activeSelf = src.activeSelf, isPrefab = true };
            map[src] = g;
            map[src._transform] = g._transform;
            g._transform.localPosition = src._transform.localPosition;
            g._transform.localScale = src._transform.localScale;
            g._transform.rotation = src._transform.rotation;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src._transform.children) { var k = CloneTree(ch.go, map); k._transform._parent = g._transform; g._transform.children.Add(k._transform); }
            foreach (var ch in src._transform.extras) { var k = CloneTree(ch.go, map); k._transform._parent = g._transform; g._transform.extras.Add(k._transform); }
            return g;
        }

        // ---------------------------------------------------------------- host input
        static bool Tappable(GameObject g)
        {
            var cols = g.components.OfType<Collider2D>().ToList();
            // An object with no Collider2D still receives OnMouseDown and the other mouse messages
            // here, unlike Unity, which sends them only to objects hit through a collider.
            return cols.Count == 0 || cols.Any(c => c.enabled);
        }
        static void Mouse(GameObject g, string message)
        {
            foreach (var c in g.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed || !b.enabled || !g.activeInHierarchy) continue;
                Call(b, message);
            }
        }
        static GameObject Need(string name)
        {
            var g = Find(name);
            if (g == null) Out("no active object '" + name + "'");
            return g;
        }

        /// <summary>Press and release on a world object.</summary>
        public static void Tap(string name) { Hold(name, 0); }

        /// <summary>Press, keep time running for that long (OnMouseDrag each frame), release.</summary>
        public static void Hold(string name, float seconds)
        {
            var g = Need(name);
            if (g == null || !Tappable(g)) return;
            pointerOverUI = false;
            Input.mousePosition = g._transform.position;
            Mouse(g, "OnMouseDown");
            Step();
            long n = (long)Math.Round(seconds / FrameTime);
            for (long i = 0; i < n; i++) { Mouse(g, "OnMouseDrag"); Step(); }
            Mouse(g, "OnMouseUp");
            Mouse(g, "OnMouseUpAsButton");
            Step();
        }

        /// <summary>While pressed on the object, move the pointer to world x,y, then release.</summary>
        public static void Drag(string name, float x, float y)
        {
            var g = Need(name);
            if (g == null || !Tappable(g)) return;
            pointerOverUI = false;
            Vector3 from = g._transform.position, to = new Vector3(x, y, 0);
            Input.mousePosition = from;
            Mouse(g, "OnMouseDown");
            Step();
            const int steps = 5;
            for (int i = 1; i <= steps; i++)
            {
                Input.mousePosition = from + (to - from) * (i / (float)steps);
                Mouse(g, "OnMouseDrag");
                Step();
            }
            Mouse(g, "OnMouseUp");
            Mouse(g, "OnMouseUpAsButton");
            Step();
        }

        /// <summary>A UI element: its IPointerClickHandler scripts, or its Button's onClick.</summary>
        public static void Click(string path)
        {
            var g = Need(path);
            if (g == null) return;
            var s = g._transform.lossyScale;
            if (s.x == 0 || s.y == 0) { Out("(" + path + " is not shown)"); return; }
            pointerOverUI = true;
            try
            {
                var handlers = g.components.OfType<IPointerClickHandler>().ToList();
                foreach (var h in handlers)
                {
                    try { h.OnPointerClick(new PointerEventData(EventSystem.current)); }
                    catch (Exception e) { Report(e); }
                }
                var btn = g.components.OfType<Button>().FirstOrDefault();
                if (btn != null && btn.enabled && btn.interactable) btn.onClick.Invoke();
                else if (btn != null) Out("(" + path + " is not interactable)");
                else if (handlers.Count == 0) Out("(" + path + " has no button)");
            }
            finally { pointerOverUI = false; }
            Step();
        }

        /// <summary>A public method of a script on that object (by name or path, or a script type's name).</summary>
        public static void Call(string target, string[] args)
        {
            int dot = target.LastIndexOf('.');
            if (dot < 0) { Out("call OBJECT.METHOD [ARGS]"); return; }
            string obj = target.Substring(0, dot), method = target.Substring(dot + 1);
            var g = Find(obj);
            IEnumerable<MonoBehaviour> candidates = g != null ? g.components.OfType<MonoBehaviour>()
                : behaviours.Where(b => b.GetType().Name == obj && b.go.activeInHierarchy);
            foreach (var b in candidates.ToArray())
            {
                var mi = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                if (mi == null) continue;
                var ps = mi.GetParameters();
                var values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) values[i] = SceneLoader.ParseArg(args[i], ps[i].ParameterType);
                var r = Invoke(b, mi, values);
                if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
                Step();
                return;
            }
            Out("no public method " + method + "(" + args.Length + " args) on '" + obj + "'");
        }

        /// <summary>Every visible Text (active, not scaled to zero, not empty), with its path.</summary>
        public static List<string> ScreenTexts()
        {
            var lines = new List<string>();
            foreach (var g in SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                var s = g._transform.lossyScale;
                if (s.x == 0 || s.y == 0) continue;
                foreach (var t in g.components.OfType<Text>())
                    if (t.enabled && t.text.Trim() != "") lines.Add(g._transform.Path() + ": " + t.text.Replace("\n", " | "));
            }
            return lines;
        }

        /// <summary>One host command; false for quit.</summary>
        public static bool Execute(string line)
        {
            var words = Split(line);
            if (words.Count == 0) return true;
            string cmd = words[0].ToLowerInvariant();
            var rest = words.Skip(1).ToList();
            var inv = CultureInfo.InvariantCulture;
            switch (cmd)
            {
                case "tap": Tap(string.Join(" ", rest)); break;
                case "hold": Hold(string.Join(" ", rest.Take(rest.Count - 1)), float.Parse(rest.Last(), inv)); break;
                case "drag":
                    Drag(string.Join(" ", rest.Take(rest.Count - 2)), float.Parse(rest[rest.Count - 2], inv), float.Parse(rest[rest.Count - 1], inv));
                    break;
                case "click": Click(string.Join(" ", rest)); break;
                case "call": Call(rest[0], rest.Skip(1).ToArray()); break;
                case "wait": Run(float.Parse(rest[0], inv)); break;
                case "screen": foreach (var l in ScreenTexts()) Out(l); break;
                case "prefs":
                    foreach (var k in rest.Count > 0 ? rest : PlayerPrefs.store.Keys.OrderBy(k => k, StringComparer.Ordinal).ToList())
                        Out(k + " = " + (PlayerPrefs.store.ContainsKey(k) ? Convert.ToString(PlayerPrefs.store[k], inv) : "(none)"));
                    break;
                case "quit": return false;
                default: Out("commands: tap NAME | hold NAME SECONDS | drag NAME X Y | click PATH | call OBJECT.METHOD [ARGS] | wait SECONDS | screen | prefs [KEY...] | quit"); break;
            }
            return true;
        }
        /// <summary>Splits on spaces; "double quotes" keep a name with spaces together.</summary>
        static List<string> Split(string line)
        {
            var r = new List<string>();
            var sb = new StringBuilder();
            bool q = false, any = false;
            foreach (char ch in line.Trim())
            {
                if (ch == '"') { q = !q; any = true; continue; }
                if (ch == ' ' && !q) { if (any) r.Add(sb.ToString()); sb.Clear(); any = false; continue; }
                sb.Append(ch); any = true;
            }
            if (any) r.Add(sb.ToString());
            return r;
        }

        // ---------------------------------------------------------------- PlayerPrefs file
        public static void ClearPrefs() { PlayerPrefs.store.Clear(); }
        public static void LoadPrefs(string file)
        {
            PlayerPrefs.store.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split(new[] { '\t' }, 3);
                if (p.Length < 3) continue;
                var key = Uri.UnescapeDataString(p[1]);
                if (p[0] == "i") PlayerPrefs.store[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[0] == "f") PlayerPrefs.store[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                else PlayerPrefs.store[key] = Uri.UnescapeDataString(p[2]);
            }
        }
        public static void SavePrefs(string file)
        {
            var sb = new StringBuilder();
            foreach (var kv in PlayerPrefs.store.OrderBy(k => k.Key, StringComparer.Ordinal))
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is string ? Uri.EscapeDataString((string)kv.Value) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(v).Append('\n');
            }
            File.WriteAllText(file, sb.ToString());
        }
    }
}
