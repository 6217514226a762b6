/*
 * Two-page password recovery view. Start looks up the controls by fixed child names and turns the
 * button and toggle callbacks into C# events, so a subscriber handles the logic without touching
 * the controls. Page-two lookups go through the FindPasswordPage2 child.
 */
using System;
using Assets.SelfCreated.Scripts.Framework.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 找回密码界面：第一页输入手机号，第二页（FindPasswordPage2）输入验证码和新密码。
/// 这里只找到控件并把点击转成事件，逻辑在 FindPasswordBehaviours
/// </summary>
public class FindPasswordView : View
{
    protected InputField Find1PhoneNumberInput;
    protected InputField Find2SignCodeInput;
    protected InputField FindPassWordInput;
    protected Text PhoneNumberText;

    public event Action NextStepButtonClickEvent;
    public event Action FindSendCodeEvent;
    public event Action<bool> FindShowPasswordEvent;
    public event Action FindPutUpEvent;

    protected void Start()
    {
        // A missing child name makes Start throw at that lookup, and the later handlers are not
        // attached.
        Find1PhoneNumberInput = transform.FindChild("PhoneNumberInput").GetComponent<InputField>();
        // Each callback checks for subscribers, so a click with none attached does nothing.
        transform.FindChild("NextStepButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (NextStepButtonClickEvent != null)
            {
                NextStepButtonClickEvent();
            }
        });

        // Page two is found even while it is hidden, since Transform lookups also find inactive
        // children.
        Transform page2 = transform.FindChild("FindPasswordPage2");
        PhoneNumberText = page2.FindChild("PhoneNumberText").GetComponent<Text>();
        Find2SignCodeInput = page2.FindChild("SignCodeInput").GetComponent<InputField>();
        FindPassWordInput = page2.FindChild("PassWordInput").GetComponent<InputField>();
        page2.FindChild("SendSecretCodeButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (FindSendCodeEvent != null)
            {
                FindSendCodeEvent();
            }
        });
        // 显示密码是一个开关，isOn 为 true 时显示明文
        page2.FindChild("ShowPasswordToggle").GetComponent<Toggle>().onValueChanged.AddListener(isShow =>
        {
            if (FindShowPasswordEvent != null)
            {
                FindShowPasswordEvent(isShow);
            }
        });
        page2.FindChild("PutUpButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (FindPutUpEvent != null)
            {
                FindPutUpEvent();
            }
        });
    }
}
