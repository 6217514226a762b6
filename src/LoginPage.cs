/*
 * Login screen that turns each button click into a parameterless event. The public On… methods are
 * the click targets, and each one raises its matching event only when something has subscribed.
 * Buttons and input fields are protected so that derived views can reach them. ShowSprite and
 * UnShowSprite are serialized sprites for the password-visibility button.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using UnityEngine;
using UnityEngine.UI;

public class LoginPage : Assets.SelfCreated.Scripts.Framework.Core.View
{

    protected Button WeChatLoginButton;
    protected Button QQLoginButton;
    protected Button SignButton;
    protected Button FindPasswordButton;
    protected Button LoginShowPwButton;
    public Sprite ShowSprite;
    public Sprite UnShowSprite;

    protected Button LoginPageLoginButton;
    protected InputField LoginPassWordInput;
    protected InputField LoginPhoneNumberInput;












    /// <summary>
    /// There are six delegate/event pairs, one for each button, and none of them carries arguments.
    /// </summary>
    public delegate void WeChatLoginDelegate();
    public event WeChatLoginDelegate WeChatLoginEvent;
    public delegate void QQLoginDelegate();
    public event QQLoginDelegate QQLoginEvent;
    public delegate void SignButtonOnClickDelegate();
    public event SignButtonOnClickDelegate SignButtonClickEvent;
    public delegate void FindPasswordButtonOnClickDelegate();
    public event FindPasswordButtonOnClickDelegate FindPasswordButtonClickEvent;
    public delegate void LoginShowPwButtonOnClickDelegate();
    public event LoginShowPwButtonOnClickDelegate LoginShowPwButtonClickEvent;
    public delegate void LoginPageLoginButtonOnClickeDelegate();
    public event LoginPageLoginButtonOnClickeDelegate LoginPageLoginButtonClickEvent;



    public void OnWeChatLogin()
    {
        // An event with no subscribers is null, and invoking it would throw a
        // NullReferenceException. The same check guards every handler below.
        if (WeChatLoginEvent != null)
        {
            WeChatLoginEvent();
        }
    }
    public void OnQQLogin()
    {
        if (QQLoginEvent != null)
        {
            QQLoginEvent();
        }
    }
    public void OnSignButtonClick()
    {
        if (SignButtonClickEvent != null)
        {
            SignButtonClickEvent();
        }
    }
    public void OnFindPasswordButtonClick()
    {
        if (FindPasswordButtonClickEvent != null)
        {
            FindPasswordButtonClickEvent();
        }

    }
    /// <summary>
    /// This only raises the event. Swapping the password-visibility sprite is left to subscribers.
    /// </summary>
    public void OnLoginShowPwButtonClick()
    {
        if (LoginShowPwButtonClickEvent != null)
        {
            LoginShowPwButtonClickEvent();
        }
    }
    public void OnLoginPageLoginButtonClick()
    {
        if (LoginPageLoginButtonClickEvent != null)
        {
            LoginPageLoginButtonClickEvent();
        }
    }





    // Use this for initialization
    void Start()
    {





    }











}
