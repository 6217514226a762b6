/*
 * A sign-up view that turns its button handlers into events: each On...Click method raises its
 * event only when a handler is attached. Sending the code, showing or hiding the password, and
 * registering are left to whoever subscribes.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 注册界面
/// </summary>
public class SignView : View
{
    protected Button SignSendSecretCodeButton;
    protected Button SignShowPwButton;
    public Sprite ShowSprite;
    public Sprite UnShowSprite;
    protected Button SignLoginButton;
    protected InputField SignPhoneNumberInput;
    protected InputField SignPassWordInput;
    protected InputField SignCodeInput;
    public delegate void SignSendSecretCodeButtonOnClickeDelegate();

    public event SignSendSecretCodeButtonOnClickeDelegate SignSendCodeEvent;


    public delegate void SignShowPwButtonOnClickDelegate();

    public event SignShowPwButtonOnClickDelegate SignShowPwEvent;

    public delegate void SignLoginButtonDelegate();
    public event SignLoginButtonDelegate SignLoginEvent;



    #region MethodCallBack

    /// <summary>
    /// The null check means a click with no subscriber does nothing instead of throwing.
    /// </summary>
    public void OnSignSendCode()
    {
        if (SignSendCodeEvent != null)
        {

            SignSendCodeEvent();
        }
    }
    public void OnSignShowPwButtonClick()
    {

        if (SignShowPwEvent != null)
        {

            SignShowPwEvent();
        }


    }
    public void OnSignLoginButtonClick()
    {

        if (SignLoginEvent != null)
        {
            SignLoginEvent();
        }
    }


    #endregion
}
