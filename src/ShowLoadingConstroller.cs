using System;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives TipsPlanelView's "Loading" tip: "Start" shows it with the body as its text, "Stop" hides it.
/// </summary>
public class ShowLoadingConstroller
{
    public static readonly ShowLoadingConstroller Instance = new ShowLoadingConstroller();

    /// <summary>
    /// A Start gets the cancel buttons (Type, when given, is their label); a press runs the action
    /// and hides the tip. Repeated Starts while the tip is up change the text, and the action when
    /// they bring one.
    /// </summary>
    public void Execute(IMessage message, Action cancelAction = null)
    {
        TipsPlanelView tips = TipsPlanelView.Instance;
        if (tips == null)
        {
            return;
        }
        Transform loading = tips.transform.FindChild("Loading");
        if (message.Name == Message.MessageType.Stop)
        {
            if (loading.gameObject.activeSelf)
            {
                tips.HideAllTips();
            }
            TipsPlanelView.CancelUnityAction = null;
            return;
        }
        if (message.Name != Message.MessageType.Start)
        {
            return;
        }
        string text = message.Body == null ? string.Empty : message.Body.ToString();
        if (!loading.gameObject.activeSelf)
        {
            // Never null while the tip is up: its cancel buttons and the back key run it.
            TipsPlanelView.CancelUnityAction = cancelAction ?? delegate { };
            // Children 2 and 3 are the cancel buttons; ShowTips shows and wires them when needed.
            for (int i = 2; i <= 3; i++)
            {
                Transform button = loading.GetChild(i);
                button.gameObject.SetActive(false);
                Text label = button.GetComponentInChildren<Text>(true);
                if (label != null && !string.IsNullOrEmpty(message.Type))
                {
                    label.text = message.Type;
                }
            }
        }
        else if (cancelAction != null)
        {
            // A cancel action that comes while the tip is up (a download's progress) takes the cancel buttons.
            TipsPlanelView.CancelUnityAction = cancelAction;
            TipsPlanelView.CancelUnityAction += tips.HideAllTips;
        }
        loading.FindChild("Text").gameObject.SetActive(text.Length > 0);
        ViewBase.TipsDictionary["TipsName"] = "Loading";
        ViewBase.TipsDictionary["Title"] = "加载中";
        ViewBase.TipsDictionary["ContentText"] = text;
        tips.ShowTips(ViewBase.TipsDictionary);
    }
}
