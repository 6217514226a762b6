/*
 * A settings view that finds the "ButtonCache" and "ButtonAboutMe" children in Awake and wires
 * their clicks: the cache button calls ButtonCache, and the about button writes a log line.
 * ButtonCache itself only logs.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置页面
/// </summary>
public class SetView : View
{
    public Button Button_mycache;
    public Button Button_aboutMe;
    #region private
    private void Awake()
    {
        // Both buttons are looked up by child name, so renaming either child in the hierarchy
        // breaks this.
        Button_mycache = FindGameObject.FindChild(transform, "ButtonCache").GetComponent<Button>();
        Button_aboutMe = FindGameObject.FindChild(transform, "ButtonAboutMe").GetComponent<Button>();

        Button_mycache.onClick.AddListener(() =>
        {
            ButtonCache();//跳转到我的缓存界面
        });

        Button_aboutMe.onClick.AddListener(() =>
        {
            Debug.Log("打开关于我的界面");
        });

    }
    #endregion

    #region Method
    public void ButtonCache()//我的缓存
    {
        Debug.Log("打开我的缓存");
    }
    #endregion
}
