/*
 * Drives a web view from UI clicks and from messages the page sends, routing both through facade
 * commands into OnMessage. Start registers this object for four command names and hooks the
 * page-message event. Each command then shows, calls into or hides the view, or loads a scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.SelfCreated.Scripts.Framework.Interfaces;

/// <summary>
/// Sample for sending and receving message from/to HTML.
/// </summary>
public class MyWebTest : UToWeb
{
    // Use this for initialization
    void Start()
    {

        // Register for some messages, so it will post a message to this object when received.
        RegisterMessage(this, new List<string> { "ShowWebview", "CloseWebview", "CallWebAlert", "Loadscene" });
        // Called when received a message from web side.
        ReceivedWebMessage += MyWebTest_ReceivedWebMessage;
        // Quaternion is used only as a holder for four margin numbers, and InitWebview must run
        // before any command touches the view.
        int screenHeight = (int)(UniWebViewHelper.screenHeight * 0.5f);
        screenMargin = new Quaternion(5, 5, screenHeight, 5);
        InitWebview();

    }

    void MyWebTest_ReceivedWebMessage(UniWebView webview, UniWebViewMessage message)
    {
        // A page message with path loadScene and a sceneName argument becomes a Loadscene command,
        // so the scene load also goes through OnMessage.
        if (message.path.Equals("loadScene"))
        {
            string sceneName = message.args["sceneName"];
            facade.SendMessageCommand("Loadscene", sceneName);
        }
    }

    public void ClickShow()
    {
        facade.SendMessageCommand("ShowWebview", ServerAPI.WebUrl + "/index.html?sb=0");
    }

    public void ClickCallAlert()
    {
        facade.SendMessageCommand("CallWebAlert");
    }

    public void ClickClose()
    {
        facade.SendMessageCommand("CloseWebview");
    }

    void OpenWebview(string url)
    {
        ShowWebview(url);
    }

    void LoadSceneFromWeb(string sceneName)
    {
        Application.LoadLevel(sceneName);
    }
    public override void OnMessage(IMessage message)
    {
        if (message.Name == "ShowWebview")
        {
            // The bottom margin is half the screen height, e.g. 1920 gives 960. InitWebview adds
            // the view again if HideWebview removed it.
            int screenHeight = (int)(UniWebViewHelper.screenHeight * 0.5f);
            SetWebViewMargin(5, screenHeight, 5, 5);
            InitWebview();
            OpenWebview(message.Body.ToString());
        }
        else if (message.Name == "CallWebAlert")
        {
            List<object> param = new List<object>();
            param.Add("李明");
            param.Add(250);
            param.Add(message.Name);
            CallWebFunc("sample", param);
        }
        else if (message.Name == "Loadscene")
        {
            LoadSceneFromWeb(message.Body.ToString());
        }
        else if (message.Name == "CloseWebview")
        {
            HideWebview();
        }
    }
}
