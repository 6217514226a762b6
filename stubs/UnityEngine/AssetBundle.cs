// Stand-in for Unity's AssetBundle: a bundle file holds no Unity data here, so a requested asset is a blank of its name (missing art).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
        AssetBundle() { }

        // null when the file is missing, as Unity.
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle { name = Path.GetFileName(path) };
        }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        // The same blank for the same name and type: a GameObject template (instantiate it to use it)
        // with an Animator, as an imported model has, the manifest, or blank art; null for other types.
        public Object LoadAsset(string name, Type type)
        {
            if (type == typeof(Object)) type = typeof(GameObject);
            string key = type.FullName + ":" + name;
            Object a;
            if (m_Assets.TryGetValue(key, out a) && a != null) return a;
            if (type == typeof(GameObject)) { var go = new GameObject(name, true); go.AddRaw(typeof(Animator)); a = go; }
            else if (type == typeof(AssetBundleManifest)) a = new AssetBundleManifest { name = name };
            else if (type == typeof(Texture2D) || type == typeof(Texture)) a = new Texture2D(4, 4) { name = name };
            else if (type == typeof(Sprite)) { a = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); a.name = name; }
            else if (type == typeof(AudioClip)) a = AudioClip.Create(name, 1, 1, 44100, false);
            else return null;
            m_Assets[key] = a;
            return a;
        }
    }

    // Bundles here have no dependencies.
    public sealed class AssetBundleManifest : Object
    {
        internal AssetBundleManifest() { }
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
    }
}
