// Stand-in for ShareSDK (cn.sharesdk.unity3d, Hashtable API): sign-in and share answer Success one frame later.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PluginsSupport;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo, QZone, WeChat, WeChatMoments, QQ }

    public enum ResponseState { Success, Fail, Cancel }

    public delegate void ResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareSDK : MonoBehaviour
    {
        public ResultHandler authHandler, shareHandler, showUserHandler, getFriendsHandler, followFriendHandler;
        [System.NonSerialized] readonly HashSet<PlatformType> authorized = new HashSet<PlatformType>();
        static int lastReqID;

        public int Authorize(PlatformType platform)
        {
            return Answer(() =>
            {
                authorized.Add(platform);
                return authHandler;
            }, platform, GetAuthInfo);
        }

        public void CancelAuthorize(PlatformType platform)
        {
            authorized.Remove(platform);
        }

        public int GetUserInfo(PlatformType platform)
        {
            return Answer(() =>
            {
                authorized.Add(platform);
                return showUserHandler;
            }, platform, GetAuthInfo);
        }

        /// The signed-in account of this platform, made from its name and the machine's user (empty when not authorized).
        public Hashtable GetAuthInfo(PlatformType platform)
        {
            var info = new Hashtable();
            if (!authorized.Contains(platform)) return info;
            info["userID"] = "openid_" + platform.ToString().ToLower() + "_" + System.Environment.UserName;
            info["userName"] = platform + " " + System.Environment.UserName;
            info["userIcon"] = Server.Url + "/Share/icon.jpg";
            info["token"] = "token_" + platform.ToString().ToLower() + "_10001";
            return info;
        }

        public int ShareContent(PlatformType platform, Hashtable content)
        {
            var copy = new Hashtable(content);
            Debug.Log("ShareSDK: share to " + platform + ": " + MiniJSON.jsonEncode(copy));
            return Answer(() => shareHandler, platform, p => copy);
        }

        /// The menu's user picks the first platform offered.
        public int ShowShareMenu(PlatformType[] platforms, Hashtable content, int x, int y)
        {
            // No menu is shown and x, y are ignored, unlike ShareSDK, which lets the user choose.
            // The first platform is always used, and an empty array throws.
            return ShareContent(platforms[0], content);
        }

        int Answer(System.Func<ResultHandler> act, PlatformType platform, System.Func<PlatformType, Hashtable> data)
        {
            int id = ++lastReqID;
            StartCoroutine(AnswerLater(id, act, platform, data));
            return id;
        }

        IEnumerator AnswerLater(int id, System.Func<ResultHandler> act, PlatformType platform, System.Func<PlatformType, Hashtable> data)
        {
            yield return null;
            var handler = act();
            // Every request answers Success, so Fail and Cancel never occur. Shared content is
            // only logged and never reaches the platform.
            if (handler != null) handler(id, ResponseState.Success, platform, data(platform));
        }
    }

    /// JSON text of Hashtables, lists, strings, numbers and bools.
    public static class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            var sb = new StringBuilder();
            Encode(json, sb);
            return sb.ToString();
        }

        static void Encode(object o, StringBuilder sb)
        {
            if (o == null) sb.Append("null");
            else if (o is string || o is char || o is System.Enum) sb.Append(Json.Quote(o.ToString()));
            else if (o is bool) sb.Append((bool)o ? "true" : "false");
            else if (o is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in (IDictionary)o)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    sb.Append(Json.Quote(e.Key.ToString())).Append(':');
                    Encode(e.Value, sb);
                }
                sb.Append('}');
            }
            else if (o is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (var v in (IEnumerable)o)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Encode(v, sb);
                }
                sb.Append(']');
            }
            else sb.Append(Json.Number(o));
        }
    }
}
