/*
 * Stand-in of the Unity engine (not Unity's code): the player loop and the host side. Messages are
 * sent by reflection (Awake, OnEnable, Start, FixedUpdate, Update, OnGUI, OnDisable, OnDestroy,
 * OnApplicationQuit); coroutines run after Update; each frame is 1/60 s of game time. The host
 * registers scene builders, prefabs and label assets, steps or runs frames, resets everything
 * between tests, touches the screen, presses OnGUI buttons and dumps what the active objects show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        internal static readonly Dictionary<string, List<Object>> LabelAssets = new Dictionary<string, List<Object>>();
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly List<string> guiTexts = new List<string>();
        static readonly List<string> guiPresses = new List<string>();
        static int building;
        static string pendingScene;
        static AsyncOperation pendingAsync;
        static int phase;

        /// <summary>Every log line, as "Type: message".</summary>
        public static readonly List<string> Logs = new List<string>();
        public static bool LogToConsole = true;
        public static string CurrentScene { get; private set; } = "";
        public static bool QuitRequested { get; internal set; }
        public static int TouchFrames;
        public static string WorkingFolder = System.IO.Directory.GetCurrentDirectory();
        public static string DataRoot = Environment.GetEnvironmentVariable("HOME") ?? "/tmp";
        public static string Version = "1.0";

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Registers a prefab: the builder fills the given root object.</summary>
        public static void RegisterPrefab(string key, Action<GameObject> builder) { prefabs[key] = builder; }

        public static void RegisterLabelAssets(string label, params Object[] assets)
        {
            if (!LabelAssets.TryGetValue(label, out var list)) LabelAssets[label] = list = new List<Object>();
            list.AddRange(assets);
        }

        /// <summary>Destroys every object and clears the loop, the logs and the time; registrations stay.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            Objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear();
            guiTexts.Clear(); guiPresses.Clear(); Logs.Clear();
            pendingScene = null; pendingAsync = null; CurrentScene = ""; QuitRequested = false; TouchFrames = 0;
            Application.ClearLogHandlers();
            PlayerPrefs.Clear();
            Time.Reset();
        }

        public static void Touch() { TouchFrames = 1; }

        /// <summary>Presses the OnGUI button with this label on the next frame.</summary>
        public static void PressGui(string label) { guiPresses.Add(label); }

        /// <summary>Clicks the Button at this path (as GameObject.Find reads it) if it is active and interactable.</summary>
        public static bool Click(string path)
        {
            var button = GameObject.Find(path)?.GetComponent<UI.Button>();
            if (button == null || !button.interactable) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>
        /// Runs frames until the condition holds or the game time passes; true if it held. Before
        /// each frame it waits (up to 10 s) for web requests in flight, so they take no game time.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            double end = Time.timeValue + seconds;
            while (Time.timeValue < end)
            {
                if (condition()) return true;
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (Volatile.Read(ref WebSettings.InFlight) > 0 && clock.ElapsedMilliseconds < 10000) Thread.Sleep(1);
                Step();
            }
            return condition();
        }

        public static void Run(float seconds) { RunUntil(() => false, seconds); }

        /// <summary>Runs frames paced in real time times the speed factor until stop or Quit.</summary>
        public static void RunPaced(float speed, Func<bool> stop)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            long frames = 0;
            while (!QuitRequested && !stop())
            {
                Step();
                frames++;
                double ahead = frames * FrameTime / speed - clock.Elapsed.TotalSeconds;
                if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            if (pendingAsync != null && pendingAsync.allowSceneActivation)
            {
                var op = pendingAsync;
                pendingAsync = null;
                op.onActivate();
                op.done = true;
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                DoLoadScene(name);
            }
            Time.Advance();

            phase = 0;
            foreach (var b in behaviours.ToList())
                if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
            // FixedUpdate is sent exactly once per frame, just before Update, while Unity sends it
            // zero or more times a frame to keep its fixed timestep.
            foreach (var b in behaviours.ToList()) if (Live(b) && b.started) Send(b, "FixedUpdate");
            RunCoroutines(typeof(WaitForFixedUpdate));
            foreach (var b in behaviours.ToList()) if (Live(b) && b.started) Send(b, "Update");
            phase = 1;
            RunCoroutines(null);
            guiTexts.Clear();
            GUI.presses = guiPresses.ToList();
            guiPresses.Clear();
            // OnGUI is sent once per frame, while Unity sends it several times a frame, once for
            // each GUI event such as layout and repaint.
            foreach (var b in behaviours.ToList()) if (Live(b) && b.started) Send(b, "OnGUI");
            GUI.presses = null;
            phase = 2;
            RunCoroutines(typeof(WaitForEndOfFrame));
            foreach (var d in destroyQueue.Where(d => d.at <= Time.timeValue).ToList())
            {
                destroyQueue.Remove(d);
                if (d.obj is GameObject go) DestroyNow(go);
                else if (d.obj is Component c && !c.destroyed) DestroyComponent(c);
                else d.obj.destroyed = true;
            }
            if (TouchFrames > 0) TouchFrames--;
        }

        static bool Live(Behaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeCached; }

        // ---- objects and messages ----

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
            if (building > 0) built.Add(go);
            else go.activeCached = go.activeInHierarchy;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (building > 0 || !(c is Behaviour b) || !c.gameObject.activeCached) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed) Send(b, "OnEnable");
        }

        /// <summary>Builds objects with Awake held back until the whole build is done, as a scene load does.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building > 0) return;
            var list = built.ToList();
            built.Clear();
            foreach (var go in list) if (!go.destroyed) RefreshActive(go);
        }

        /// <summary>Sends OnEnable / OnDisable (and a first Awake) to objects whose active state changed.</summary>
        internal static void RefreshActive(GameObject go)
        {
            if (building > 0 && built.Contains(go)) return;
            bool now = go.activeInHierarchy;
            if (now != go.activeCached)
            {
                go.activeCached = now;
                foreach (var c in go.components.ToList())
                {
                    if (!(c is Behaviour b) || c.destroyed) continue;
                    if (now)
                    {
                        if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                        if (b.enabled && go.activeCached) Send(b, "OnEnable");
                    }
                    else if (b.awoken)
                    {
                        if (b.enabled) Send(b, "OnDisable");
                        if (b is MonoBehaviour mb) StopCoroutines(mb, _ => true);
                    }
                }
            }
            foreach (var child in go.transform.children.ToList()) RefreshActive(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Send(Behaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message);
            if (m == null) return;
            // The return value is dropped, so a Start declared to return IEnumerator never runs as
            // a coroutine, whereas Unity starts such a Start as one.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add((obj, Time.timeValue + delay));
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.parentValue?.children.Remove(go.transform);
            Objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (b.enabled && b.gameObject.activeCached) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); behaviours.Remove(mb); }
            c.destroyed = true;
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit is sent and every object stays, while Unity then tears the
            // scene down and sends OnDisable and OnDestroy as well.
            foreach (var b in behaviours.ToList()) if (b.awoken && !b.destroyed) Send(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void RunCoroutines(Type waitType)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                object w = co.wait;
                bool ready;
                if (waitType != null) ready = w != null && w.GetType() == waitType;
                else if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) ready = false;
                else if (w is WaitForSeconds) ready = Time.timeValue >= co.waitUntil;
                else if (w is WaitForSecondsRealtime) ready = Time.realtimeSinceStartup >= co.waitUntil;
                else if (w is Coroutine inner) ready = inner.done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
                else ready = co.waitFrame < Time.frameCount;
                if (ready) Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Finish(co);
                    Debug.LogException(e);
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.waitFrame = phase == 2 ? Time.frameCount + 1 : Time.frameCount;
                if (y is WaitForSeconds ws) co.waitUntil = Time.timeValue + ws.seconds;
                if (y is WaitForSecondsRealtime wr) co.waitUntil = Time.realtimeSinceStartup + wr.seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        // ---- scenes and prefabs ----

        internal static void LoadScene(string name)
        {
            // An unregistered name throws here, while Unity's LoadScene logs an error for a scene
            // missing from the build settings and goes on.
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered with the host");
            pendingScene = name;
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered with the host");
            // Progress is 0.9 from the first call, where Unity's climbs from 0 while loading and
            // holds at 0.9 until activation is allowed.
            var op = new AsyncOperation { progressValue = 0.9f };
            op.onActivate = () => DoLoadScene(name);
            pendingAsync = op;
            return op;
        }

        static void DoLoadScene(string name)
        {
            foreach (var go in Objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) DestroyNow(go);
            CurrentScene = name;
            Build(scenes[name]);
        }

        internal static GameObject Instantiate(string key)
        {
            if (!prefabs.TryGetValue(key, out var builder)) throw new ArgumentException("Prefab '" + key + "' is not registered with the host");
            GameObject root = null;
            // The root is named after the last part of the key, where Unity names an instance
            // after its prefab with (Clone) appended.
            Build(() => { root = new GameObject(key.Split('/').Last()); builder(root); });
            return root;
        }

        // ---- GUI and the text dump ----

        internal static void GuiText(string text) { if (!string.IsNullOrEmpty(text)) guiTexts.Add(text); }

        /// <summary>What the active objects show: texts, sprites, sliders, interactable buttons, lines and OnGUI texts.</summary>
        public static string Dump()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + CurrentScene);
            foreach (var go in Objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToList())
                DumpTree(go.transform, "", sb);
            foreach (var t in guiTexts) sb.AppendLine("GUI: " + t);
            return sb.ToString();
        }

        static void DumpTree(Transform t, string prefix, StringBuilder sb)
        {
            string path = prefix + t.gameObject.name;
            foreach (var c in t.gameObject.components)
            {
                string shown = null;
                switch (c)
                {
                    case UI.Text text: shown = "text \"" + text.text + "\""; break;
                    case TMPro.TextMeshPro tmp: shown = "text \"" + tmp.text + "\""; break;
                    case UI.Image img when img.sprite != null: shown = "sprite " + img.sprite.name; break;
                    case UI.RawImage raw when raw.texture != null: shown = "texture " + raw.texture.name + " " + raw.texture.width + "x" + raw.texture.height; break;
                    case UI.Slider s: shown = "slider " + s.value + "/" + s.maxValue; break;
                    case UI.Button b when b.interactable: shown = "button"; break;
                    case LineRenderer l when l.enabled && l.positionCount > 0: shown = "line " + l.positionCount + " points"; break;
                }
                if (shown != null) sb.AppendLine(path + ": " + shown);
            }
            foreach (var child in t.children.ToList())
                if (child.gameObject.activeSelf) DumpTree(child, path + "/", sb);
        }
    }
}
