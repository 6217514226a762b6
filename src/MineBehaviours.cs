/*
 * Routes the Mine page's two icon events, subscribed in Start, to context pushes. One pushes
 * LoginPanelContext and the other pushes SetViewPanelContext.
 */
using UnityEngine;
using QuavaVan;
using Assets.SelfCreated.Scripts.View;
using Assets.SelfCreated.Scripts.Framework.Core;

public class MineBehaviours : MineView
{
    void Start()
    {
        IconLoginEvent += MineBehaviours_IconLoginEvent;
        IconSetEvent += MineBehaviours_IconSetEvent;
    }
    public void MineBehaviours_IconLoginEvent()
    {
        ContextManager.Instance.Push(LoginPanelContext.Instance);
    }
    public void MineBehaviours_IconSetEvent()
    {
        ContextManager.Instance.Push(SetViewPanelContext.Instance);
    }

}
