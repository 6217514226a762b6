/*
 * Loads the scene named by the static iphone field asynchronously, holding back activation until
 * an on-screen counter reaches 100. The counter rises one step per frame, following the load's
 * progress up to 90 and then climbing to 100, after which the scene is activated.
 */
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSenceView : Assets.SelfCreated.Scripts.Framework.Core.ViewBase
{

    AsyncOperation asyncc;
    float displayProgress = 0;
    int toProgress = 0;
    /// <summary>
    /// ipad
    /// </summary>
    public static string ipad ;
    /// <summary>
    /// iphone
    /// </summary>
    public static string iphone ;
    void Start()
    {
        Debug.Log("加载场景");
        // Only the iPhone name is passed. If iphone is still null, LoadScene returns and nothing
        // loads.
        LoadScene(sceneForiPhone: iphone);
    }




    // Update is called once per frame
    void Update()
    {




    }


    /// <summary>
    /// 加载场景
    /// </summary>
    public void LoadScene(string sceneForiPad = null, string sceneForiPhone = null)
    {
        if (sceneForiPad == null && sceneForiPhone == null)
        {
            return;
        }

        // Removing the registration before adding it keeps repeat calls from registering this view
        // twice for LoadingMessage.
        RemoveMessage(this, new List<string>() { "LoadingMessage" });
        RegisterMessage(this, new List<string>() { "LoadingMessage" });
        StartCoroutine(loadScene(sceneForiPad, sceneForiPhone));




    }

    /// <summary>
    /// 消息拦截
    /// </summary>
    /// <param name="message"></param>
    public override void OnMessage(IMessage message)
    {
        if (message.Name == "LoadingMessage")
        {


        }
    }


    /// <summary>
    /// 异步场景
    /// </summary>
    IEnumerator loadScene(string sceneForiPad = null, string sceneForiPhone = null)
    {



        // Only the iPhone name starts a load. A call with just the iPad name leaves asyncc unset.
        if (sceneForiPhone != null)
        {
            asyncc = Application.LoadLevelAsync(sceneForiPhone);

        }


        // With activation disallowed, Unity holds progress at 0.9, which is why the loop stops
        // there.
        asyncc.allowSceneActivation = false;
        while (asyncc.progress < 0.9f)
        {
            // For example, progress 0.45 gives toProgress 45, and displayProgress then steps by
            // one per frame up to 45.
            toProgress = (int)(asyncc.progress * 100);
            while (displayProgress < toProgress)
            {
                ++displayProgress;
                yield return new WaitForEndOfFrame();
            }
            yield return null;
        }


        // Once loading reaches 0.9, the counter finishes its climb to 100 before the scene is
        // allowed to activate.
        toProgress = 100;
        while (displayProgress < toProgress)
        {
            ++displayProgress;
            yield return new WaitForEndOfFrame();
        }
        asyncc.allowSceneActivation = true;


    }



}
