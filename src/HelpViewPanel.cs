/*
 * Help screen whose sections open one at a time. OpenText hides every other section in textHelp
 * and flips the chosen one, and SetImage swaps an arrow sprite to match a toggle's state. When the
 * panel finishes leaving to the right, all sections are hidden again.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using DG.Tweening;
using QuavaVan;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


/// <summary>
/// 帮助说明
/// </summary>
public class HelpViewPanel : Assets.SelfCreated.Scripts.Framework.Core.View
{
    public Sprite upSprite;
    public Sprite dowSprite;
    UnityEngine.UI.Button[] openButton;
    GameObject[] helpText;
    /// <summary>
    /// Sections are matched by GameObject name in OpenText, so names should be unique.
    /// </summary>
    public List<GameObject> textHelp = new List<GameObject>();
   
    public void ReturenSetView()
    {
        ContextManager.Instance.Pop();
    }
    public override void OnRightExitComplete()
    {
        for (int i = 0; i < textHelp.Count; i++)
        {
            textHelp[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// obj is expected to be one of the textHelp entries. Sections are compared by name, so any
    /// entry sharing obj's name is left as it is.
    /// </summary>
    public void OpenText(GameObject obj)
    {

        for (int i = 0; i < textHelp.Count; i++)
        {
            if (textHelp[i].name != obj.name)
            {
                textHelp[i].gameObject.SetActive(false);
            }
        }





        // Both branches flip activeSelf, so clicking an open section closes it and clicking a
        // closed one opens it.
        if (obj.activeSelf)
        {
            obj.SetActive(!obj.activeSelf);
        }
        else
        {
            obj.SetActive(!obj.activeSelf);


        }



    }
   
    private void Start()
    {
        helpText = GameObject.FindGameObjectsWithTag("help");
   





    }

    /// <summary>
    /// obj must carry both a Toggle and an Image. When isOn is true it shows upSprite, and when
    /// false it shows dowSprite.
    /// </summary>
    public void SetImage(GameObject obj) {
        if (obj.transform.GetComponent<Toggle>().isOn)
        {
            obj.gameObject.GetComponent<Image>().sprite = upSprite;
        }
        else
        {
            obj.gameObject.GetComponent<Image>().sprite = dowSprite;
        }





    }

    private void Update()
    {



    }





}
