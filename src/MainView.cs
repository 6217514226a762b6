/*
 * Base view for a home page that wires controls found by absolute scene paths and turns each
 * control's click or scroll into a parameterless C# event, the scroll one carrying its position.
 * Awake only connects the menu button in the shown code; the other On... handlers are public for
 * other code or inspector bindings to call.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Utility;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using Vuforia;

/// <summary>
/// Exposes one event per control so listeners subscribe to the view rather than to the Unity
/// buttons directly.
/// </summary>
public class MainView : View
{
    protected Image TopBar;
    protected Button MenuButton;
    protected Button SearchButton;
    protected GameObject Banner;
    protected Button HotMovie1;
    protected Button HotApp1;
    protected Button HotCom1;
    protected Button HotPersonal1;

    /// <summary>
    /// Lists of buttons for each hot section; Awake seeds the movie and app lists with their single
    /// fields.
    /// </summary>
    protected List<Button> HotMovieButtons = new List<Button>();
    protected List<Button> HotAppButtons = new List<Button>();

    protected List<Button> HotComButtons = new List<Button>();

    protected List<Button> HotPersonalbButtons = new List<Button>();
    protected ScrollRect ScrollPanel;
    public delegate void MenuButtonOnClickDelegate();
    public event MenuButtonOnClickDelegate MenuButtonEvent;

    public delegate void SearchButtonOnClickDelegate();
    public event SearchButtonOnClickDelegate SearchButtonEvent;

    public delegate void HotMovie1OnClickDelegate();
    public event HotMovie1OnClickDelegate HotMovie1ClickEvent;

    public delegate void HotApp1OnClickDelegate();
    public event HotApp1OnClickDelegate HotApp1ClickEvent;

    public delegate void HotCom1OnClickDelegate();
    public event HotCom1OnClickDelegate HotCom1ClickEvent;

    public delegate void HotPersonal1OnClickDelegate();
    public event HotPersonal1OnClickDelegate HotPersonal1ClickEvent;

    /// <summary>
    /// Carries the ScrollRect's normalized position, as ScrollRect.onValueChanged gives it.
    /// </summary>
    public delegate void ScrollPanelOnValueChangeDelegate(Vector2 value);
    public event ScrollPanelOnValueChangeDelegate ScrollPanelValueChangeEvent;


    /// <summary>
    /// Each On... method raises its event only when it has subscribers, so calling one with none
    /// attached is a no-op.
    /// </summary>
    public void OnMenuButtonClick()
    {
        if (MenuButtonEvent != null)
        {
            MenuButtonEvent();
        }
    }

    public void OnSearchButtonClick()
    {
        if (SearchButtonEvent != null)
        {
            SearchButtonEvent();
        }
    }

    public void OnHotMovie1Click()
    {
        if (HotMovie1ClickEvent != null)
        {
            HotMovie1ClickEvent();
        }
    }

   
    public void OnHotApp1Click()
    {
        if (HotApp1ClickEvent != null)
        {
            HotApp1ClickEvent();
        }
    }

    public void OnHotCom1Click()
    {
        if (HotCom1ClickEvent != null)
        {
            HotCom1ClickEvent();
        }
    }

    public void OnHotPersonal1Click()
    {
        if (HotPersonal1ClickEvent != null)
        {
            HotPersonal1ClickEvent();
        }
    }
    public void OnScrollValueChanged(Vector2 value)
    {
        if (ScrollPanelValueChangeEvent != null)
        {
            ScrollPanelValueChangeEvent(value);
        }
    }

    /// <summary>
    /// Virtual so subclasses can extend it. The lookups throw if the Canvas/MainPage/Top hierarchy
    /// is not present when this runs.
    /// </summary>
    public virtual void Awake()
    {
        Util.Log("mva");

        TopBar = GameObject.Find("Canvas/MainPage/Top").GetComponent<Image>();

        MenuButton = GameObject.Find("Canvas/MainPage/Top/Menu").GetComponent<Button>();
        // Clears the listeners added in code before adding one, so running Awake again still
        // leaves a single handler on the button.
        MenuButton.onClick.RemoveAllListeners();
        MenuButton.onClick.AddListener(() => OnMenuButtonClick());



        // Adds whatever HotMovie1 and HotApp1 hold at this moment, since Awake does not look them
        // up.
        HotMovieButtons.Add(HotMovie1);

        HotAppButtons.Add(HotApp1);
    }
}
