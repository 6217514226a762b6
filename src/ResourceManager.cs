/*
 * Loads AssetBundles from files under Util.DataPath and caches each by name, so a bundle is read
 * from disk once. Initialize loads the manifest bundle a single time and reads its
 * AssetBundleManifest. LoadPrefab then loads every dependency the manifest lists before the named
 * bundle, and takes a GameObject asset from it. A bundle missing directly under DataPath is
 * searched for recursively under its resource folder. All callbacks run synchronously before the
 * method returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.SelfCreated.Scripts.Utility;
using UnityEngine;
public class AssetBundleInfo {
    public AssetBundle m_AssetBundle;
    /// <summary>
    /// Set to 1 on creation; the shown code never changes it.
    /// </summary>
    public int m_ReferencedCount;

    public AssetBundleInfo(AssetBundle assetBundle) {
        m_AssetBundle = assetBundle;
        m_ReferencedCount = 1;
    }
}
class LoadAssetRequest {
    public System.Type assetType;
    public string[] assetNames;
    public Action<UnityEngine.Object[]> sharpFunc;
}

/// <summary>
/// Loads prefabs from the asset bundles downloaded under Util.DataPath; the bundle named in
/// Initialize is the manifest that lists each bundle's dependencies. Bundles stay loaded.
/// </summary>
public class ResourceManager : Manager {
    private AssetBundleManifest m_AssetBundleManifest;
    /// <summary>
    /// Keyed by the requested bundle name, not the resolved file path.
    /// </summary>
    private Dictionary<string, AssetBundleInfo> m_LoadedAssetBundles = new Dictionary<string, AssetBundleInfo>();

    public void Initialize(string manifestName, Action initOK) {
        if (m_AssetBundleManifest == null) {
            AssetBundleInfo info = LoadAssetBundle(manifestName);
            if (info != null) {
                m_AssetBundleManifest = info.m_AssetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }
        }
        if (initOK != null) {
            // Runs even when the manifest bundle failed to load.
            initOK();
        }
    }

    /// <summary>
    /// func gets the asset, or no object when the bundle or asset is missing.
    /// </summary>
    public void LoadPrefab(string abName, string assetName, Action<UnityEngine.Object[]> func) {
        List<UnityEngine.Object> result = new List<UnityEngine.Object>();
        if (m_AssetBundleManifest != null) {
            // Without a manifest the dependency step is skipped and only the named bundle loads.
            foreach (string dependency in m_AssetBundleManifest.GetAllDependencies(abName)) {
                LoadAssetBundle(dependency);
            }
        }
        AssetBundleInfo info = LoadAssetBundle(abName);
        if (info != null) {
            UnityEngine.Object asset = info.m_AssetBundle.LoadAsset(assetName, typeof(GameObject));
            if (asset != null) {
                result.Add(asset);
            }
        }
        if (func != null) {
            func(result.ToArray());
        }
    }

    private AssetBundleInfo LoadAssetBundle(string abName) {
        AssetBundleInfo info;
        // Only successful loads are cached, so a failing name is retried from disk on every call.
        if (m_LoadedAssetBundles.TryGetValue(abName, out info)) {
            return info;
        }
        string path = Util.DataPath + abName;
        if (!File.Exists(path) && Directory.Exists(Util.DataPath + "resource")) {
            // 资源包按服务器上的目录下载在 resource/ 下，清单 StreamingAssets.unity3d 在 DataPath 下
            string[] found = Directory.GetFiles(Util.DataPath + "resource", abName, SearchOption.AllDirectories);
            // The first match wins, e.g. hero.unity3d found at resource/a/hero.unity3d is used
            // even if resource/b holds another.
            if (found.Length > 0) {
                path = found[0];
            }
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(path);
        // A path that still does not exist ends up here.
        if (bundle == null) {
            return null;
        }
        info = new AssetBundleInfo(bundle);
        m_LoadedAssetBundles.Add(abName, info);
        return info;
    }
}
