// Stand-in for the Unity player loop (Unity engine, not rebuilt): scenes registered by the start-up code, simulated frames
// of 1/60 s, fixed steps, script messages in execution order, coroutines, the destroy queue and scene loads.
// Exceptions in game code are printed to stderr, collected in Errors, and the loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame call moves time on by exactly 1/60 s, scaled by timeScale, rather than by
    /// measured real time as in Unity; unscaled time and WaitForSecondsRealtime follow this same
    /// simulated clock.
    /// </summary>
    public static class Host
    {
        public static List<string> Errors = new List<string>();
        public static bool QuitRequested;
        internal static event Action FixedStep;
        // Answers from outside the loop (an ad service's result): delivered at the start of the next frame, as a native message is.
        internal static readonly List<Action> nextFrame = new List<Action>();

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int activeScene = -1, pendingLoad = -1;
        static readonly List<GameObject> sceneRoots = new List<GameObject>(), persistentRoots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static MonoBehaviour[] behaviourSnapshot;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static readonly List<Component> pendingList = new List<Component>();
        static int building;
        static double fixedAcc;
        internal static long seqCounter;
        const double Epsilon = 1e-6;

        static string resourcesPath;
        public static string ResourcesPath
        {
            get { return resourcesPath ??= FindResources(); }
            set { resourcesPath = value; }
        }

        static string FindResources()
        {
            string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
            if (!string.IsNullOrEmpty(env)) return env;
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        // ---- scenes ----

        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

        public static void Start(string sceneName = null) { LoadNow(sceneName == null ? 0 : SceneIndex(sceneName)); }

        internal static int SceneIndex(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) throw new InvalidOperationException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new InvalidOperationException("Scene with build index " + index + " couldn't be loaded");
            pendingLoad = index;
        }

        internal static string ActiveSceneName => activeScene < 0 ? null : scenes[activeScene].name;
        internal static int ActiveSceneIndex => activeScene;

        static void LoadNow(int index)
        {
            pendingLoad = -1;
            foreach (GameObject root in sceneRoots.ToArray()) DestroyObject(root);
            activeScene = index;
            Time.levelStart = Time.timeD;
            building++;
            try { scenes[index].build(); }
            catch (Exception e) { LogException(e); }
            finally { building--; }
            Flush();
        }

        // ---- frame loop ----

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - Epsilon);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            double ud = 1.0 / 60.0, dt = ud * Time.timeScale;
            Time.frameCount++;
            Time.unscaledD += ud;
            Time.timeD += dt;
            Time.unscaledDeltaTime = (float)ud;
            Action[] answers = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action answer in answers) Guard(answer);

            StartPass();
            fixedAcc += dt;
            // Fixed steps per frame have no cap, unlike Unity's Time.maximumDeltaTime limit, so a
            // large timeScale runs every accumulated step. Example: with timeScale 10 and
            // fixedDeltaTime 0.02, dt is about 0.1667, so each frame runs 8 fixed steps and
            // carries the rest over.
            while (fixedAcc >= Time.fixedDeltaTime - Epsilon)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                double now = Time.timeD;
                Time.timeD = now - fixedAcc;
                Pass(3);
                if (FixedStep != null) Guard(FixedStep);
                Time.timeD = now;
                StartPass();
            }
            Time.deltaTime = (float)dt;
            Pass(1);
            CoroutinePass(false);
            Pass(2);
            // OnGUI runs once per frame here, while Unity calls it at least twice per frame
            // (layout and repaint) and again for each input event.
            Pass(4);
            GUI.pendingClick = null;
            CoroutinePass(true);
            DestroyPass();
            if (pendingLoad >= 0) LoadNow(pendingLoad);
            routines.RemoveAll(c => c.done);
        }

        static MonoBehaviour[] Snapshot()
        {
            if (behaviourSnapshot == null)
            {
                behaviours.RemoveAll(b => b.destroyed);
                behaviourSnapshot = behaviours.ToArray();
            }
            return behaviourSnapshot;
        }

        static void StartPass()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in Snapshot())
                {
                    if (b.started || !b.live || b.destroyed) continue;
                    b.started = true;
                    any = true;
                    if (b.hot[0] != null) Call(b, b.hot[0], null);
                }
            }
        }

        // 1 Update, 2 LateUpdate, 3 FixedUpdate, 4 OnGUI
        static void Pass(int k)
        {
            foreach (MonoBehaviour b in Snapshot())
            {
                MethodInfo m = b.hot[k];
                if (m != null && b.live && b.started && !b.destroyed) Call(b, m, null);
            }
        }

        // ---- behaviours and messages ----

        static readonly string[] hotNames = { "Start", "Update", "LateUpdate", "FixedUpdate", "OnGUI" };
        static readonly Dictionary<Type, MethodInfo[]> hotTables = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

        static void Register(MonoBehaviour b)
        {
            Type t = b.GetType();
            if (!hotTables.TryGetValue(t, out b.hot))
            {
                b.hot = Array.ConvertAll(hotNames, n => FindMethod(t, n, false));
                hotTables[t] = b.hot;
            }
            b.order = ProjectSettings.ExecutionOrder(t);
            int i = behaviours.Count;
            while (i > 0 && behaviours[i - 1].order > b.order) i--;
            behaviours.Insert(i, b);
            behaviourSnapshot = null;
        }

        static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            if (methodCache.TryGetValue((t, name, withArg), out MethodInfo found)) return found;
            MethodInfo best = null;
            for (Type x = t; x != null && x != typeof(MonoBehaviour) && best == null; x = x.BaseType)
                foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && best == null) best = m;
                    else if (n == 1 && withArg) { best = m; break; }
                }
            methodCache[(t, name, withArg)] = best;
            return best;
        }

        // Calls a message on a script if it has it; true when it has.
        internal static bool Send(MonoBehaviour b, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(b.GetType(), name, withArg);
            if (m == null) return false;
            Call(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            return true;
        }

        // Collision and trigger messages: to every script on the object (disabled ones too, as Unity does).
        internal static void SendPhysicsMessage(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            go.Message(message, arg);
        }

        static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            // The game's frames only: the trace stops where reflection or this loop called in.
            var frames = new List<string>();
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
            {
                if (line.Contains(" System.Reflection.") || line.Contains(" UnityEngine.Host.")) break;
                frames.Add(line.TrimEnd('\r'));
            }
            string text = e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", frames);
            Console.Error.WriteLine(text);
            Errors.Add(text);
        }

        internal static void LogError(string message)
        {
            Console.Error.WriteLine(message);
            Errors.Add(message);
        }

        // New components on a live object: registered, hooked, then Awake/OnEnable (at once, or after the build that runs).
        internal static void Adopt(List<Component> added)
        {
            if (added.Count == 0 || added[0].gameObject.IsTemplate) return;
            foreach (Component c in added) if (c is MonoBehaviour b) Register(b);
            foreach (Component c in added) Guard(c.OnComponentAdded);
            foreach (Component c in added) { c.pending = true; pendingList.Add(c); }
            if (building == 0) Flush();
        }

        internal static void BeginBuild() { building++; }
        internal static void EndBuild() { building--; Flush(); }

        static void Flush()
        {
            if (building > 0 || pendingList.Count == 0) return;
            List<Component> list = new List<Component>(pendingList);
            pendingList.Clear();
            var index = new Dictionary<GameObject, int>();
            var roots = new HashSet<GameObject>();
            foreach (Component c in list) if (!c.destroyed) roots.Add(c.gameObject.Root);
            foreach (GameObject r in AllRoots()) if (roots.Contains(r)) Number(r, index);
            foreach (Component c in list) if (!(c is MonoBehaviour)) { c.pending = false; c.UpdateLiveState(); }
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (Component c in list) if (c is MonoBehaviour b) scripts.Add(b);
            int Place(MonoBehaviour b) => index.TryGetValue(b.gameObject, out int i) ? i : int.MaxValue;
            scripts.Sort((a, b) => a.order != b.order ? a.order.CompareTo(b.order)
                : Place(a) != Place(b) ? Place(a).CompareTo(Place(b)) : a.seq.CompareTo(b.seq));
            foreach (MonoBehaviour b in scripts) { b.pending = false; b.UpdateLiveState(); }
        }

        static void Number(GameObject go, Dictionary<GameObject, int> index)
        {
            index[go] = index.Count;
            foreach (Transform c in go.transform.children) Number(c.gameObject, index);
        }

        // After an active-state change (SetActive, SetParent): messages for the object and everything under it.
        internal static void UpdateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) c.UpdateLiveState();
            foreach (Transform child in go.transform.children.ToArray()) UpdateTree(child.gameObject);
        }

        // ---- coroutines ----

        internal static void StartRoutine(Coroutine c)
        {
            routines.Add(c);
            Step(c);
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                c.steppedFrame = Time.frameCount;
                c.waitFor = null;
                switch (y)
                {
                    case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.until = Time.timeD + w.seconds; break;
                    case WaitForSecondsRealtime r: c.wait = Coroutine.Wait.Realtime; c.until = Time.unscaledD + r.seconds; break;
                    case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
                    case Coroutine o: c.wait = Coroutine.Wait.Routine; c.waitFor = o; break;
                    default: c.wait = Coroutine.Wait.Frame; break;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            foreach (Coroutine p in routines.ToArray())
                if (!p.done && p.wait == Coroutine.Wait.Routine && p.waitFor == c) Step(p);
        }

        static void CoroutinePass(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (endOfFrame != (c.wait == Coroutine.Wait.EndOfFrame)) continue;
                if (!endOfFrame && c.steppedFrame == Time.frameCount) continue;
                bool ready = c.wait switch
                {
                    Coroutine.Wait.Seconds => Time.timeD >= c.until - Epsilon,
                    Coroutine.Wait.Realtime => Time.unscaledD >= c.until - Epsilon,
                    Coroutine.Wait.Routine => c.waitFor.done,
                    _ => true,
                };
                if (ready) Step(c);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.timeD + t)); }

        static void DestroyPass()
        {
            while (true)
            {
                int i = destroyQueue.FindIndex(e => e.due <= Time.timeD + Epsilon);
                if (i < 0) return;
                Object o = destroyQueue[i].obj;
                destroyQueue.RemoveAt(i);
                DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            // A prefab template is passed over without a message; Unity also refuses to destroy an
            // asset, but it logs an error.
            if (o is GameObject go) { if (!go.IsTemplate) DestroyObject(go); }
            else if (o is Component c) DestroyComponent(c);
            else if (!ReferenceEquals(o, null)) o.destroyed = true;
        }

        static void Subtree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform c in go.transform.children) Subtree(c.gameObject, all);
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed || go.dying) return;
            var all = new List<GameObject>();
            Subtree(go, all);
            foreach (GameObject g in all) g.dying = true;
            foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) c.UpdateLiveState();
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy", null, false);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    Guard(c.OnComponentDestroyed);
                    c.destroyed = true;
                }
            foreach (GameObject g in all) g.destroyed = true;
            Transform p = go.transform.parentValue;
            if (p != null) p.children.Remove(go.transform);
            else RemoveRoot(go);
            behaviourSnapshot = null;
        }

        static void DestroyComponent(Component c)
        {
            // A Transform is skipped silently; Unity also keeps it, but it logs an error.
            if (c.destroyed || c.dying || c is Transform) return;
            c.dying = true;
            c.UpdateLiveState();
            if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy", null, false);
            Guard(c.OnComponentDestroyed);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            behaviourSnapshot = null;
        }

        // ---- roots ----

        internal static void AddRoot(GameObject go) { (go.home == GameObject.Home.Persistent ? persistentRoots : sceneRoots).Add(go); }
        internal static void RemoveRoot(GameObject go) { if (!sceneRoots.Remove(go)) persistentRoots.Remove(go); }

        internal static void MoveRoot(GameObject go, bool first)
        {
            List<GameObject> list = sceneRoots.Contains(go) ? sceneRoots : persistentRoots.Contains(go) ? persistentRoots : null;
            if (list == null) return;
            list.Remove(go);
            if (first) list.Insert(0, go); else list.Add(go);
        }

        /// <summary>
        /// This acts on the root of any object, child or not; Unity's DontDestroyOnLoad works only
        /// on a root object and warns when given a child.
        /// </summary>
        internal static void MakePersistent(GameObject go)
        {
            GameObject root = go.Root;
            if (root.home != GameObject.Home.Scene) return;
            sceneRoots.Remove(root);
            root.home = GameObject.Home.Persistent;
            persistentRoots.Add(root);
        }

        static List<GameObject> AllRoots()
        {
            var all = new List<GameObject>(sceneRoots);
            all.AddRange(persistentRoots);
            return all;
        }

        public static IEnumerable<GameObject> Objects()
        {
            var all = new List<GameObject>();
            foreach (GameObject r in AllRoots()) if (!r.destroyed) Subtree(r, all);
            return all;
        }

        public static void Reset()
        {
            foreach (GameObject r in AllRoots()) DestroyObject(r);
            sceneRoots.Clear();
            persistentRoots.Clear();
            behaviours.Clear();
            behaviourSnapshot = null;
            routines.Clear();
            nextFrame.Clear();
            destroyQueue.Clear();
            pendingList.Clear();
            scenes.Clear();
            activeScene = pendingLoad = -1;
            building = 0;
            fixedAcc = 0;
            Time.Reset();
            Random.InitState(0);
            Physics2D.Reset();
            Resources.ClearCache();
            ProjectSettings.Clear();
            Errors.Clear();
            QuitRequested = false;
        }
    }
}
