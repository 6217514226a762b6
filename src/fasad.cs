/*
 * Loads a model prefab from an asset bundle at start and places a scaled, animated copy with
 * ScaleControl attached. LoadDingScene sets LoadingScene.sceneName and switches to the
 * LoadingScence2 scene.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using System;

public class fasad : View
{
    private static Action<UnityEngine.Object[]> LoadUIPrefabCallBack;
    // Use this for initialization
    void Start()
    {

        ResourceManagerInstance.Initialize("StreamingAssets.unity3d", () =>
        {
            ResourceManagerInstance.LoadPrefab("c1.unity3d", "c1", objs =>
            {
                if (objs.Length == 0)
                {
                    Debug.Log(objs.Length);
                    return;
                }
                Debug.Log(objs.Length);
                GameObject UICubePrefabs = objs[0] as GameObject;
                GameObject UIChild = UnityEngine.Object.Instantiate(UICubePrefabs);
                // The copy is shrunk to 0.08 on each axis and starts its Take001 animator state.
                // The root needs an Animator; otherwise GetComponent returns null and the Play
                // call throws.
                UIChild.gameObject.AddComponent<ScaleControl>();
                UIChild.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
                Renderer[] renderers = UIChild.GetComponentsInChildren<Renderer>(true);
                Collider[] collider = UIChild.GetComponentsInChildren<Collider>(true);
                UIChild.GetComponent<Animator>().Play("Take001");

            });
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void LoadDingScene()
    {
        // The target scene name is stored and the contexts are cleared before the scene switch.
        LoadingScene.sceneName = "MainScene";
        QuavaVan.ContextManager.ClearContext();
        Application.LoadLevel("LoadingScence2");
    }
}
