using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using QuavaVan;
using UnityEngine;

namespace Assets.SelfCreated.Scripts.Utility
{
    public static class Util
    {
        /// <summary>
        /// The last screen pushed other than Mine, Main and Login; a new ContextManager restores it.
        /// </summary>
        public static BaseContext preView;

        /// <summary>
        /// True while UiRoot shows an OK message box.
        /// </summary>
        public static bool IsShowingTips;

        /// <summary>
        /// Set once the home page has offered the update of this run.
        /// </summary>
        public static bool IsUpdateFirst;

        /// <summary>
        /// Root of the downloaded files (resource/..., QCAR/, StreamingAssets.unity3d), ending in '/'.
        /// </summary>
        public static string DataPath
        {
            get { return Application.persistentDataPath + "/"; }
        }

        /// <summary>
        /// DataPath as a URL for WWW.
        /// </summary>
        public static string GetRelativePath()
        {
            return "file://" + DataPath;
        }

        /// <summary>
        /// The folder part of url from marker on, e.g. ("http://h/resource/Movie_A/image/1.jpg",
        /// "resource") gives "resource/Movie_A/image/"; empty when url has no such folder.
        /// </summary>
        public static string GetFileEndPath(string url, string marker)
        {
            int start = url.IndexOf(marker + "/", StringComparison.Ordinal);
            if (start < 0)
            {
                return string.Empty;
            }
            string path = url.Substring(start);
            return path.Substring(0, path.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Where a file under the server's resource folder is kept: DataPath + resource/.../name.
        /// </summary>
        public static string GetLocalXMLPath(string url)
        {
            return DataPath + GetFileEndPath(url, "resource") + Path.GetFileName(url);
        }

        /// <summary>
        /// Where a picture downloaded from url is kept: its file name under DataPath.
        /// </summary>
        public static string GetFileNameByUrl(string url)
        {
            return DataPath + Path.GetFileName(url);
        }

        /// <summary>
        /// Destroys the children at the end of the frame; yield on the result to go on once they
        /// are gone.
        /// </summary>
        public static object ClearChild(this Transform parent)
        {
            parent.DestroyChildren();
            return null;
        }

        public static void Log(this object message, object context = null)
        {
            Debug.Log(message);
        }

        public static void LogError(this object message, object context = null)
        {
            Debug.LogError(message);
        }

        public static void LogWarning(this object message, object context = null)
        {
            Debug.LogWarning(message);
        }

        /// <summary>
        /// 清理内存
        /// </summary>
        public static void ClearMemory()
        {
            GC.Collect();
        }

        /// <summary>
        /// Shows one of UiRoot's message boxes; actions hold one callback per button.
        /// </summary>
        public static void ShowMessage(string title, string message, MessageBoxButtons buttons, params Action[] actions)
        {
            Main.GetManager<UiRoot>().ShowMessage(title, message, buttons, actions);
        }

        public static bool NetAvailable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        public static bool IsWifi
        {
            get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static bool IsPhoneNumber(string text)
        {
            return MineBehaviour.IsPhoneNumber(text);
        }

        /// <summary>
        /// MD5 of the UTF-8 text as lower-case hex.
        /// </summary>
        public static string GetMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        public static string GetMD5ByFile(string path)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream file = File.OpenRead(path))
            {
                return ToHex(md5.ComputeHash(file));
            }
        }

        public static int Int(object value)
        {
            return Convert.ToInt32(value);
        }

        private static string ToHex(byte[] hash)
        {
            StringBuilder builder = new StringBuilder();
            foreach (byte b in hash)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}
