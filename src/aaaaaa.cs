/*
 * Loads a prefab from an asset bundle and places a copy in the scene when OnClick is called.
 */
using System;
using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Utility;
using Assets.SelfCreated.Scripts.Framework;

public class aaaaaa : ViewBase
{
    private static Action<UnityEngine.Object[]> LoadUIPrefabCallBack;
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnClick()
    {
        ResourceManagerInstance.Initialize("StreamingAssets.unity3d", () =>
        {
            // The prefab load is nested in the Initialize callback, so it starts only after
            // initialization finishes. An empty result places nothing.
            ResourceManagerInstance.LoadPrefab("c7.unity3d", "c7", objs =>
            {
                if (objs.Length == 0)
                {
                    return;
                }
                GameObject UICanvasPrefabs = objs[0] as GameObject;
                GameObject UIChild = UnityEngine.Object.Instantiate(UICanvasPrefabs);
            });
        });
    }

}
