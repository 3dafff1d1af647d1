// Stand-in for the Unity player loop: keeps the live objects, runs the life cycle (Awake, OnEnable,
// Start, Update, LateUpdate, OnGUI, OnDestroy, OnApplicationQuit), Invoke and coroutines on a
// simulated clock, feeds the simulated input and prints the "[screen]" text. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        public const float FRAME_TIME = 0.02f;

        // Where "[screen]" and "[log]" lines go.
        public static Action<string> Output = Console.WriteLine;
        public static bool ShowLog = true;
        // Exceptions thrown by game code (Unity logs them and goes on; so does this loop).
        public static List<Exception> Exceptions = new List<Exception>();
        public static string LastScreen = "";
        // Called at the start of every frame (the host page answers here).
        public static Action BeforeFrame;
        // A frame lasts at least this many real milliseconds, so that a server on this machine answers
        // within a frame or two, as it would at the game's 50 frames a second.
        public static int MinFrameMs = 0;
        static System.Diagnostics.Stopwatch s_frameClock = System.Diagnostics.Stopwatch.StartNew();
        // Input lines for the host (for example the window's close button); true when taken.
        public static Func<string, bool> HostInput;
        // Builds the web player's first object; run again when WWW.LoadUnityWeb replaces the content.
        public static Action Boot;
        // The web player's code, whose statics start anew with each content (as in a new player).
        public static Assembly Content;
        static bool s_relaunch;

        static List<GameObject> s_roots = new List<GameObject>();
        static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static List<InvokeItem> s_invokes = new List<InvokeItem>();
        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> s_destroyLater = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static Queue<string> s_input = new Queue<string>();
        static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static List<string> s_screen = new List<string>();
        static string s_pendingLevel;
        static AsyncOperation s_levelOp;
        static float s_waitUntil;
        static float s_clickSince;
        internal static string s_click;
        internal static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        internal static bool s_quitRequested, s_quitCancelled;
        public static bool HasQuit;

        class InvokeItem { public MonoBehaviour target; public string method; public float time; public float repeat; }

        #region objects
        internal static void Register(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void Unregister(GameObject go) { s_roots.Remove(go); }

        internal static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray()) Walk(root.transform, all);
            return all;
        }
        static void Walk(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform c in t.m_children) Walk(c, all);
        }

        internal static void AwakeComponent(Component c)
        {
            c.m_bAwoken = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            s_behaviours.Add(mb);
            CallMethod(mb, "Awake", null);
            if (mb.enabled && !mb.m_bDestroyed) CallMethod(mb, "OnEnable", null);
        }

        internal static void Forget(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            s_behaviours.Remove(mb);
            s_invokes.RemoveAll(i => i.target == mb);
            s_coroutines.RemoveAll(r => r.m_owner == mb);
        }

        internal static void DestroyLater(Object o, float time) { s_destroyLater.Add(new KeyValuePair<Object, float>(o, time)); }

        // Destroys every object and clears the clock's queues (the input, scenes and time stay).
        public static void Reset()
        {
            Unload();
            s_input.Clear(); s_click = null; s_keysDown.Clear(); s_waitUntil = 0;
            s_quitRequested = s_quitCancelled = HasQuit = false;
            Exceptions.Clear(); MinFrameMs = 0;
        }

        static void Unload()
        {
            foreach (GameObject go in s_roots.ToArray()) go.DestroyTree();
            s_roots.Clear(); s_behaviours.Clear(); s_invokes.Clear(); s_coroutines.Clear(); s_destroyLater.Clear();
            s_pendingLevel = null; LastScreen = ""; s_relaunch = false;
            Application.s_loadedLevelName = "";
        }

        // Every static field of the content back to its initial value: defaults, then the type initializers.
        public static void ResetStatics()
        {
            if (Content == null) return;
            List<Type> types = new List<Type>();
            foreach (Type t in Content.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (t.TypeInitializer != null) types.Add(t);
            }
            foreach (Type t in types)
            {
                System.Reflection.Emit.DynamicMethod init = new System.Reflection.Emit.DynamicMethod("init", null, Type.EmptyTypes, t.Module, true);
                System.Reflection.Emit.ILGenerator il = init.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                ((Action)init.CreateDelegate(typeof(Action)))();
            }
        }

        // The loaded web player replaces the running one at the end of the frame: every object goes and the
        // boot starts again (the input, time, PlayerPrefs and the host stay).
        internal static void LoadUnityWeb() { s_relaunch = true; }
        #endregion

        #region reflection
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && found == null) found = m;
                    else if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { found = m; break; }
                }
            }
            s_methods[key] = found;
            return found;
        }

        // Calls a method by name as Unity's messages do; exceptions are logged, not thrown.
        internal static object CallMethod(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg);
            if (m == null) return null;
            try
            {
                object ret = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
                if (ret is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)ret, name);
                return ret;
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            return null;
        }

        // Each distinct exception is printed once (an OnGUI that throws would throw every frame).
        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            if (Exceptions.FindAll(x => x.GetType() == e.GetType() && x.StackTrace == e.StackTrace).Count > 1) return;
            Output("[exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Log(string prefix, object msg)
        {
            if (ShowLog) Output(prefix + msg);
        }
        #endregion

        #region invoke and coroutines
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_invokes.Add(new InvokeItem { target = mb, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_invokes.Exists(i => i.target == mb && (method == null || i.method == method));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine(owner, routine, name);
            Step(co);
            if (!co.m_bDone) s_coroutines.Add(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
        {
            foreach (Coroutine co in s_coroutines)
                if (co.m_owner == owner && (name == null || co.m_name == name) && (routine == null || co.m_routine == routine)) co.m_bDone = true;
            s_coroutines.RemoveAll(co => co.m_bDone);
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (co.m_routine.MoveNext()) co.m_wait = co.m_routine.Current;
                else co.m_bDone = true;
            }
            catch (Exception e) { co.m_bDone = true; Report(e); }
            if (co.m_wait is WaitForSeconds) ((WaitForSeconds)co.m_wait).m_until = Time.time + ((WaitForSeconds)co.m_wait).m_seconds;
        }

        static bool Ready(object wait)
        {
            if (wait is WaitForSeconds) return Time.time >= ((WaitForSeconds)wait).m_until;
            if (wait is WWW) return ((WWW)wait).isDone;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            if (wait is Coroutine) return ((Coroutine)wait).m_bDone;
            return true;
        }
        #endregion

        #region scenes
        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }
        internal static bool HasScene(string name) { return s_scenes.ContainsKey(name); }
        internal static AsyncOperation RequestLevel(string name)
        {
            s_pendingLevel = name;
            s_levelOp = new AsyncOperation();
            return s_levelOp;
        }
        // Loads a scene now: every object not marked DontDestroyOnLoad goes, then the builder runs.
        public static void LoadScene(string name)
        {
            foreach (GameObject go in s_roots.ToArray()) if (!go.m_bDontDestroy) go.DestroyTree();
            Application.s_loadedLevelName = name;
            Action build;
            if (s_scenes.TryGetValue(name, out build)) build();
            else Debug.LogError("Level '" + name + "' couldn't be loaded.");
        }
        #endregion

        #region input
        // One line of simulated input: "click STYLE_OR_TEXT", "key KEYCODE", "wait SECONDS", "mouse X Y",
        // or a line for the host.
        public static void Feed(string line)
        {
            if (line != null && line.Trim().Length > 0) s_input.Enqueue(line.Trim());
        }

        static void ReadInput()
        {
            s_keysDown.Clear();
            Input.s_mouseDown = false;
            if (s_click != null)
            {
                if (Time.time - s_clickSince < 600) return;
                Output("[input] nothing to click: " + s_click);
                s_click = null;
            }
            while (Time.time >= s_waitUntil && s_input.Count > 0)
            {
                string line = s_input.Dequeue();
                int sp = line.IndexOf(' ');
                string cmd = sp < 0 ? line : line.Substring(0, sp);
                string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                if (cmd == "wait") { float s; float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s); s_waitUntil = Time.time + s; }
                else if (cmd == "click") { s_click = arg; s_clickSince = Time.time; Input.s_mouseDown = true; return; }
                else if (cmd == "key") { KeyCode k; if (Enum.TryParse(arg, true, out k)) s_keysDown.Add(k); return; }
                else if (cmd == "mouse")
                {
                    string[] xy = arg.Split(' ');
                    Input.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
                }
                else if (HostInput == null || !HostInput(line)) Output("[input] unknown: " + line);
            }
        }

        // Called by GUI.Button and friends: true once when the pending click names this control.
        internal static bool Clicked(string text, GUIStyle style)
        {
            if (s_click == null || !GUI.enabled) return false;
            if ((text != null && text.Length > 0 && text == s_click) || (style != null && style.name == s_click))
            {
                s_click = null;
                return true;
            }
            return false;
        }

        internal static void Draw(string text)
        {
            if (text != null && text.Trim().Length > 0) s_screen.Add(text.Replace("\n", " ").Trim());
        }
        #endregion

        #region loop
        public static void Frame()
        {
            if (BeforeFrame != null) BeforeFrame();
            ReadInput();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!Runs(mb) || mb.m_bStarted) continue;
                mb.m_bStarted = true;
                CallMethod(mb, "Start", null);
            }
            // No FixedUpdate is ever sent in this loop, unlike Unity, which calls it on its fixed
            // time step alongside Update.
            foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (Runs(mb) && mb.m_bStarted) CallMethod(mb, "Update", null);

            Animation.Tick();
            foreach (InvokeItem it in s_invokes.ToArray())
            {
                if (it.time > Time.time || !s_invokes.Contains(it)) continue;
                if (it.repeat < 0) s_invokes.Remove(it); else it.time += Math.Max(it.repeat, FRAME_TIME);
                if (Runs(it.target)) CallMethod(it.target, it.method, null);
            }
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                // A coroutine whose object is inactive is skipped and resumes once the object is
                // active again, unlike Unity, where deactivating the object stops its coroutines
                // for good.
                if (co.m_bDone || !co.m_owner || !co.m_owner.gameObject.activeInHierarchy || !Ready(co.m_wait)) continue;
                Step(co);
            }
            s_coroutines.RemoveAll(co => co.m_bDone || !co.m_owner);

            foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (Runs(mb) && mb.m_bStarted) CallMethod(mb, "LateUpdate", null);

            s_screen.Clear();
            GUI.BeginFrame();
            List<MonoBehaviour> gui = s_behaviours.FindAll(mb => Runs(mb) && mb.m_bStarted);
            // OnGUI runs once per behaviour each frame, unlike Unity, which calls it several times
            // a frame, for layout and repaint and once per input event.
            foreach (MonoBehaviour mb in gui) { GUI.BeginBehaviour(); CallMethod(mb, "OnGUI", null); }
            string screen = string.Join(" | ", s_screen);
            if (screen != LastScreen) { LastScreen = screen; Output("[screen] " + screen); }

            foreach (KeyValuePair<Object, float> kv in s_destroyLater.ToArray())
                if (kv.Value <= Time.time) { s_destroyLater.Remove(kv); Object.DestroyImmediate(kv.Key); }

            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                AsyncOperation op = s_levelOp;
                s_pendingLevel = null;
                LoadScene(level);
                op.isDone = true; op.progress = 1;
            }

            if (s_relaunch)
            {
                // the old content quits, the new one starts from its boot
                foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (mb) CallMethod(mb, "OnApplicationQuit", null);
                Unload();
                ResetStatics();
                Output("[player] the web player restarts");
                Boot();
            }

            if (s_quitRequested)
            {
                s_quitRequested = false; s_quitCancelled = false;
                // After OnApplicationQuit nothing is disabled or destroyed, unlike Unity, which
                // then sends OnDisable and OnDestroy as the player shuts down.
                foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (mb) CallMethod(mb, "OnApplicationQuit", null);
                if (!s_quitCancelled) HasQuit = true;
            }

            Time.Advance();
            while (s_frameClock.ElapsedMilliseconds < MinFrameMs) System.Threading.Thread.Sleep(0);
            s_frameClock.Restart();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return mb && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // Runs frames until the game quits, the condition holds, or the frame limit is reached.
        public static int Run(int maxFrames, Func<bool> until = null)
        {
            int n = 0;
            while (n < maxFrames && !HasQuit && (until == null || !until()))
            {
                Frame();
                n++;
            }
            return n;
        }
        #endregion
    }
}
