using System;
using UnityEngine;
public class AssetBundleInfo {
    public AssetBundle m_AssetBundle;
    public int m_ReferencedCount;

    /// <summary>
    /// A new record starts with one reference, for the caller that loaded the bundle.
    /// </summary>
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
