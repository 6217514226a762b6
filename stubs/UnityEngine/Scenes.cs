// Stand-in for Unity's scene loading: a scene is the outline Resources/Scenes/<name>.prefab.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Carries only a name, unlike Unity's Scene, which also reports its build index, path and load
    /// state.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = SceneLoader.current }; }
        public static void LoadScene(string sceneName) { SceneLoader.Request(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return SceneLoader.RequestAsync(sceneName); }

        internal static void Loaded() { if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single); }
    }
}

namespace UnityEngine
{
    internal static class SceneLoader
    {
        sealed class Load : AsyncOperation { internal string scene; internal int frames; }

        internal static string current = "";
        static string pending;
        static readonly List<Load> queue = new List<Load>();

        // Loads happen at the end of the frame, as in Unity.
        internal static void Request(string name) { pending = name; }
        internal static AsyncOperation RequestAsync(string name)
        {
            var op = new Load { scene = name };
            queue.Add(op);
            return op;
        }

        // An async load reaches 0.9 over two frames, then waits for allowSceneActivation.
        internal static void EndOfFrame()
        {
            if (pending != null) { var n = pending; pending = null; LoadNow(n); }
            if (queue.Count == 0) return;
            var op = queue[0];
            op.frames++;
            op.progress = Math.Min(0.9f, op.frames * 0.45f);
            if (op.frames < 2 || !op.allowSceneActivation) return;
            queue.RemoveAt(0);
            LoadNow(op.scene);
            op.progress = 1;
            op.isDone = true;
        }

        internal static void Reset() { current = ""; pending = null; queue.Clear(); }

        internal static bool LoadNow(string name, bool first = false)
        {
            var file = Path.Combine(Path.Combine(Resources.Root, "Scenes"), name + ".prefab");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: " + file + " is missing.");
                return false;
            }
            foreach (var r in Engine.roots.ToArray()) if (!r.keepOnLoad) Engine.DestroyNow(r);
            var tops = Outline.Load(file);
            current = name;
            foreach (var t in tops) Engine.MakeLive(t);
            foreach (var t in tops) if (t.Running) Engine.Activate(t);
            SceneManagement.SceneManager.Loaded();
            // Unity sends OnLevelWasLoaded after a load, not for the first scene.
            if (first) return true;
            foreach (var mb in Engine.behaviours.ToArray())
            {
                if (mb.destroyed || !mb.gameObject.Running) continue;
                var m = Engine.FindMethod(mb.GetType(), "OnLevelWasLoaded", 1);
                // The level argument is always 0 here, whereas Unity passes the build index of the
                // scene just loaded.
                if (m != null && m.GetParameters()[0].ParameterType == typeof(int)) Engine.Invoke(mb, m, new object[] { 0 });
                else if ((m = Engine.FindMethod(mb.GetType(), "OnLevelWasLoaded", 0)) != null) Engine.Invoke(mb, m, null);
            }
            return true;
        }
    }
}
