// Replacement for BestHTTP's HTTPResponse, HTTPManager and HTTPCacheService.
using System;
using System.Net;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public byte[] Data { get; private set; }
        string text;
        Texture2D texture;

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public string DataAsText
        {
            get
            {
                if (Data == null) return string.Empty;
                return text ?? (text = Encoding.UTF8.GetString(Data));
            }
        }

        /// Made on first use, on the main thread: a Texture2D that LoadImage filled from Data.
        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null) return null;
                if (texture == null)
                {
                    texture = new Texture2D(0, 0);
                    texture.LoadImage(Data);
                }
                return texture;
            }
        }
    }

    public static class HTTPManager
    {
        static byte maxConnectionPerServer = 4;
        public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);
        public static TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);

        public static byte MaxConnectionPerServer
        {
            get { return maxConnectionPerServer; }
            set
            {
                maxConnectionPerServer = value;
                // In this stub the value only reaches HttpWebRequest through
                // ServicePointManager.DefaultConnectionLimit, which applies across hosts. BestHTTP
                // applies it to its own pool for each server.
                ServicePointManager.DefaultConnectionLimit = value;
            }
        }
    }
}

namespace BestHTTP.Caching
{
    public static class HTTPCacheService
    {
        /// Nothing is cached here.
        public static ulong GetCacheSize()
        {
            return 0;
        }
    }
}

namespace BestHTTP.Extensions
{
    public static class Extensions
    {
        // The date texts the server sends ("2017-06-01 10:00:00"); unreadable text gives defaultValue.
        public static DateTime ToDateTime(this string str, DateTime defaultValue = default(DateTime))
        {
            DateTime result;
            return DateTime.TryParse(str, out result) ? result : defaultValue;
        }
    }
}
