// Stand-in for UnityEngine.Application: data path (GOTOSEE_DATA), platform (Android), level loading, frame rate.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataPath;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    var d = Environment.GetEnvironmentVariable("GOTOSEE_DATA");
                    if (string.IsNullOrEmpty(d))
                        d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/GotoSee");
                    Directory.CreateDirectory(d);
                    dataPath = d;
                }
                return dataPath;
            }
        }

        /// <summary>
        /// Unity reports the real platform, editor state and network connection, but here these are
        /// fixed at Android, false and local network.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = 30;
        public static string loadedLevelName { get { return SceneLoader.current; } }

        public static void LoadLevel(string name) { SceneLoader.Request(name); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return SceneLoader.RequestAsync(levelName); }
        /// <summary>
        /// This only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void Quit() { EngineHost.QuitRequested = true; }

        internal static void Reset() { dataPath = null; targetFrameRate = 30; }
    }
}
