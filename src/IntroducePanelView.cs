/*
 * Three-page introduction carousel. doMove slides horizontally between x = 0, -1080 and -2160 in
 * 0.3-second tweens. Up goes back one page and Dow goes forward one. The up and dow arrows hide at
 * the first and last pages respectively, and doMove is shown only while the panel is on screen.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using DG.Tweening;
using QuavaVan;
using UnityEngine;

/// <summary>
/// 企业介绍
/// </summary>
public class IntroducePanelView : Assets.SelfCreated.Scripts.Framework.Core.View
{
    public GameObject doMove;
    public GameObject dow;
    public GameObject up;
    public void ReturnPanle()
    {
        ContextManager.Instance.Pop();
    }

    public override void OnRightExitComplete()
    {
        doMove.SetActive(false);
    }
    public override void OnRightEnterComplete()
    {
        doMove.SetActive(true);
    }



    private void Start()
    {
        // The carousel opens on its first page, so there is no earlier page to go back to.
        up.SetActive(false);

    }

    public void Up()
    {




        // The position is checked against exact page stops. A click during a tween matches neither
        // stop and does nothing.
        if (Mathf.Approximately(doMove.transform.localPosition.x, -1080))
        {
            doMove.transform.DOLocalMoveX(0, 0.3f);
            up.SetActive(false);
        }
        else if (Mathf.Approximately(doMove.transform.localPosition.x, -2160))
        {
            doMove.transform.DOLocalMoveX(-1080, 0.3f);
            dow.SetActive(true);
        }
    }

    public void Dow()
    {

        // The first page is matched by the range (-1, 0] rather than by Approximately, so small
        // offsets near 0 still count.
        if (doMove.transform.localPosition.x <= 0 && doMove.transform.localPosition.x > -1f)
        {
            doMove.transform.DOLocalMoveX(-1080, 0.3f);
            up.SetActive(true);
        }
        else if (Mathf.Approximately(doMove.transform.localPosition.x, -1080))
        {
            doMove.transform.DOLocalMoveX(-2160, 0.3f);
            dow.SetActive(false);
        }




    }



}
