// Stand-in for Unity's player loop: engine state, script messages, and EngineHost (boot, frames, input) for player/ and tests/.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        // Set by Application.Quit; Run returns and the player stops.
        public static bool QuitRequested { get; internal set; }

        // Resets the engine, re-reads GOTOSEE_DATA, loads the scene and runs one frame.
        public static void Boot(string scene)
        {
            Shutdown();
            Application.Reset();
            PlayerPrefs.Unload();
            Time.Reset();
            SceneLoader.LoadNow(scene, true);
            Frame();
        }

        // Runs the action on the main thread at the start of the next frame.
        public static void Post(Action action) { posted.Enqueue(action); }

        public static void PressKey(KeyCode key) { Input.Press(key); }

        public static GameObject[] Roots() { return Engine.roots.ToArray(); }

        /// <summary>
        /// Unlike Unity's player loop, a frame here has no FixedUpdate or physics step and renders
        /// nothing.
        /// </summary>
        public static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            Action a;
            while (posted.TryDequeue(out a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            Engine.RunStarts();
            Engine.Broadcast("Update");
            Invokes.Tick();
            Coroutines.Tick(false);
            Engine.Broadcast("LateUpdate");
            // OnGUI is sent once per frame here as a plain call. Unity calls it several times per
            // frame, once for each GUI event such as layout and repaint.
            Engine.Broadcast("OnGUI");
            Coroutines.Tick(true);
            Engine.DestroyDue();
            SceneLoader.EndOfFrame();
        }

        // Frames at Application.targetFrameRate for about that many seconds of real time (one at least).
        public static void Run(float seconds)
        {
            var sw = Stopwatch.StartNew();
            int n = 0;
            do
            {
                Frame();
                n++;
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                double wait = (double)n / fps - sw.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep((int)(wait * 1000));
            } while (sw.Elapsed.TotalSeconds < seconds && !QuitRequested);
        }

        // Destroys every object and clears the engine's statics.
        public static void Shutdown()
        {
            foreach (var r in Engine.roots.ToArray()) Engine.DestroyNow(r);
            Engine.roots.Clear();
            Engine.behaviours.Clear();
            Engine.pendingDestroys.Clear();
            Coroutines.all.Clear();
            Invokes.Clear();
            SceneLoader.Reset();
            Resources.ClearCache();
            Input.Reset();
            Action a;
            while (posted.TryDequeue(out a)) { }
            QuitRequested = false;
        }
    }

    internal static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // A method of that name and parameter count, any access, inherited too.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == argc) { m = mi; break; }
            return methods[key] = m;
        }

        // A script's exception is logged, as Unity does; the frame goes on.
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static void Call(MonoBehaviour mb, string message)
        {
            var m = FindMethod(mb.GetType(), message, 0);
            if (m == null) return;
            var r = Invoke(mb, m, null);
            if (message == "Start" && r is IEnumerator) Coroutines.Start(mb, (IEnumerator)r, null);
        }

        internal static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.Running; }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!mb.onEnabled && Runs(mb)) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        internal static void SetEnabledState(MonoBehaviour mb, bool on)
        {
            if (on && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!on && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.Running;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        // The object became active in the hierarchy: Awake (once) and OnEnable, parents before children.
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && go.Running) Awaken(mb);
            }
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.Running) Activate(t.gameObject);
        }

        // OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                Coroutines.Stop(mb, x => true);
            }
            foreach (var t in go.transform.children.ToArray()) Deactivate(t.gameObject);
        }

        // A copy or a loaded scene object enters the scene (no messages yet).
        internal static void MakeLive(GameObject root)
        {
            if (root.transform.parent == null) roots.Add(root);
            SetLive(root);
        }
        static void SetLive(GameObject go)
        {
            go.asset = false;
            foreach (var c in go.components) if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            foreach (var t in go.transform.children) SetLive(t.gameObject);
        }

        internal static List<GameObject> AllObjects(bool activeOnly)
        {
            var list = new List<GameObject>();
            foreach (var r in roots.ToArray()) Walk(r, activeOnly, list);
            return list;
        }
        static void Walk(GameObject go, bool activeOnly, List<GameObject> list)
        {
            if (go.destroyed || activeOnly && !go.activeSelf) return;
            list.Add(go);
            foreach (var t in go.transform.children) Walk(t.gameObject, activeOnly, list);
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.awoken || !Runs(mb)) continue;
                    mb.started = any = true;
                    // Unity sends OnApplicationPause(false) as an object starts.
                    var pause = FindMethod(mb.GetType(), "OnApplicationPause", 1);
                    if (pause != null && pause.GetParameters()[0].ParameterType == typeof(bool)) Invoke(mb, pause, new object[] { false });
                    Call(mb, "Start");
                }
                if (!any) break;
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Runs(mb) && FindMethod(mb.GetType(), message, 0) != null) Call(mb, message);
        }

        internal static void DestroyDue()
        {
            var due = pendingDestroys.FindAll(p => p.Value <= Time.time);
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                if (go.Running) Deactivate(go);
                DestroyTree(go);
                var p = go.transform.m_Parent;
                if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
                return;
            }
            var c = o as Component;
            if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
            if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    Dispose(mb);
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour) Dispose((MonoBehaviour)c);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (var t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
        }
        static void Dispose(MonoBehaviour mb)
        {
            if (mb.awoken) Call(mb, "OnDestroy");
            Coroutines.Stop(mb, x => true);
            behaviours.Remove(mb);
        }
    }
}
