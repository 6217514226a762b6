/*
 * Runs the two-step password recovery screen. Page one takes a phone number, and page two is a
 * child object shown or hidden to take a verification code and a new password. Start attaches the
 * handlers to events inherited from FindPasswordView. Sending a code starts a countdown, ticking
 * once per second, that disables the send button until it reaches zero. Submitting first has the
 * server check the code, and only then sends the new password's hash. All tips share
 * ViewBase.TipsDictionary, so each handler that shows a tip sets "TipsName" first.
 */
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using BestHTTP;
using LitJson;
using QuavaVan;
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Utility;

public class FindPasswordBehaviours : FindPasswordView
{

    /// <summary>
    /// Cached in Awake from the child "FindPasswordPage2". Whether it is active is what tells page
    /// two apart from page one.
    /// </summary>
    public GameObject FindPasswordPageTo2;
    /// <summary>
    /// True while no countdown runs, and FindSendCode only acts when it is true. TimeSign sets it
    /// false on every tick above zero and back to true at zero.
    /// </summary>
    bool isFirstSign = true;
    /// <summary>
    /// Seconds left before another code can be sent. TimeSign counts it down and restores 60 at
    /// zero, so the next send starts a full count.
    /// </summary>
    int timer = 60;
    /// <summary>
    /// Wires both return buttons. Page one's button pops the whole context and clears the phone
    /// field. Page two's button only hides page two and clears the code and password fields, so the
    /// phone number stays for another try.
    /// </summary>
    void Awake()
    {
        transform.FindChild("Top/ReturnButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            ContextManager.Instance.Pop();
            Find1PhoneNumberInput.text = string.Empty;
        });
        FindPasswordPageTo2 = transform.FindChild("FindPasswordPage2").gameObject;
        FindPasswordPageTo2.transform.FindChild("Top/ReturnButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            Find2SignCodeInput.text = string.Empty;
            FindPassWordInput.text = string.Empty;
            FindPasswordPageTo2.SetActive(false);
        });
    }
    void Start()
    {
        // The base setup runs before the four handlers are subscribed below.
        base.Start();
        FindPutUpEvent += FindPutUp;
        FindSendCodeEvent += FindSendCode;
        FindShowPasswordEvent += FindShowPassword;
        NextStepButtonClickEvent += NextStep;
    }

    /// <summary>
    /// Invoked every second through InvokeRepeating from FindSendCode, with the first call due at
    /// once. Example: after a send, the first tick shows 59, and the 60th tick brings timer to 0.
    /// That tick re-enables the send button, sets isFirstSign true, stops the repeat and restores
    /// 60.
    /// </summary>
    void TimeSign()
    {
        timer--;
        transform.FindChild("FindPasswordPage2/time/timetext").GetComponent<Text>().text = timer.ToString() + "秒";
        if (timer <= 0)
        {
            FindPasswordPageTo2.transform.FindChild("SendSecretCodeButton").GetComponent<Button>().interactable = true;
            isFirstSign = true;
            // Without this cancel, the next tick would count down from the restored 60 and disable
            // the send button again.
            CancelInvoke("TimeSign");
            timer = 60;
        }
        else
        {
            FindPasswordPageTo2.transform.FindChild("SendSecretCodeButton").GetComponent<Button>().interactable = false;
            isFirstSign = false;
        }
    }
    /// <summary>
    /// Shows page two only when the phone field is non-empty and Util.IsPhoneNumber accepts it. It
    /// first copies the number into PhoneNumberText so page two can display it. The empty case and
    /// the bad-format case each show their own tip.
    /// </summary>
    void NextStep()
    {
        ViewBase.TipsDictionary["TipsName"] = "OptionTips";
        if (Find1PhoneNumberInput.text != string.Empty)
        {

            if (Util.IsPhoneNumber(Find1PhoneNumberInput.text))
            {
                PhoneNumberText.text = Find1PhoneNumberInput.text;
                FindPasswordPageTo2.SetActive(true);
            }
            else
            {
                ViewBase.TipsDictionary["ContentText"] = "手机号格式有误";
                TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
            }
        }
        else
        {
            ViewBase.TipsDictionary["ContentText"] = "请先输入手机号";
            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
        }

    }


    /// <summary>
    /// Sets the new-password field to plain or masked content according to isShow. In both cases
    /// Select() then gives the field focus after the change.
    /// </summary>
    void FindShowPassword(bool isShow)
    {
        if (isShow)
        {
            FindPassWordInput.contentType = InputField.ContentType.Standard;
            FindPassWordInput.Select();
        }
     
        else
        {
     
            FindPassWordInput.contentType = InputField.ContentType.Password;
            FindPassWordInput.Select();
        }

    }
    /// <summary>
    /// Does nothing at all while a countdown is running. Otherwise it starts the TimeSign repeat,
    /// checks the page-one phone number the same way NextStep does, and asks the server to send a
    /// code to that number.
    /// </summary>
    void FindSendCode()
    {
  
        if (isFirstSign)
        {
            // The first tick sets isFirstSign false, which blocks further presses until the count
            // reaches zero.
            InvokeRepeating("TimeSign", 0, 1f);
            ViewBase.TipsDictionary["TipsName"] = "OptionTips";
            if (Find1PhoneNumberInput.text != string.Empty)
            {

                if (Util.IsPhoneNumber(Find1PhoneNumberInput.text))
                {
                    NetworkManagerInstance.SendSignCodeRequest(Find1PhoneNumberInput.text, (obj) =>
                     {
                         HTTPResponse response = (HTTPResponse)obj.Body;
                         // The reply is parsed as loose JSON, and "code" and "msg" are read
                         // without checking that they exist.
                         var data = (JsonMapper.ToObject(response.DataAsText));
                         string code = data["code"].ToString();
                         string msg = data["msg"].ToString();
                         // Each listed server code shows the server's own msg text. A code outside
                         // this list shows no tip.
                         switch (code)
                         {
                             case "000000":
                                 ViewBase.TipsDictionary["ContentText"] = msg;
                                 TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                                 break;
                             case "100214":
                                 ViewBase.TipsDictionary["ContentText"] = msg;
                                 TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                                 break;
                             case "100212":
                                 ViewBase.TipsDictionary["ContentText"] = msg;
                                 TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                                 break;
                             case "100211":
                                 ViewBase.TipsDictionary["ContentText"] = msg;
                                 TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                                 break;
                             case "100213":
                                 ViewBase.TipsDictionary["ContentText"] = msg;
                                 TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                                 break;
                         }
                     }, (obj) =>
                     {
                     });
                }
                else
                {
                    ViewBase.TipsDictionary["ContentText"] = "手机号格式不正确，请重新输入";
                    TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                }
            }
            else
            {
                ViewBase.TipsDictionary["ContentText"] = "请先输入手机号";
                TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
            }
        }
       


    }
    /// <summary>
    /// Called only from FindPutUp, after the server accepts the code. It sends the phone number and
    /// the upper-cased result of Util.GetMD5 on the new password. On the success code, the tip's
    /// callback pops the context. The other listed codes show the server's msg.
    /// </summary>
    void ChangePassword()
    {
        ViewBase.TipsDictionary["TipsName"] = "OptionTips";
        NetworkManagerInstance.SendPhoneChangePasswordRequest(Find1PhoneNumberInput.text, Util.GetMD5(FindPassWordInput.text).ToUpper(), (objs) =>
         {
             HTTPResponse responses = (HTTPResponse)objs.Body;
             ServerSignResponseModel LoginModel = JsonMapper.ToObject<ServerSignResponseModel>(responses.DataAsText);
             switch (LoginModel.code)
             {
                 case "000000":
                     ViewBase.TipsDictionary["ContentText"] = LoginModel.msg;
                     // This key stays in the shared dictionary after this tip. Later tips that use
                     // TipsDictionary still carry it unless they overwrite it.
                     ViewBase.TipsDictionary["BtnName1"] = "确定";
                     TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, () =>
                     {
                         ContextManager.Instance.Pop();

                     });
                     break;
                 case "100909":
                     ViewBase.TipsDictionary["ContentText"] = LoginModel.msg;
                     TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                     break;
                 case "100218":
                     ViewBase.TipsDictionary["ContentText"] = LoginModel.msg;
                     TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                     break;
                 case "100220":
                     ViewBase.TipsDictionary["ContentText"] = LoginModel.msg;
                     TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                     break;
             }
         }, (objs) =>
         {
             
         });
    }
    /// <summary>
    /// Submit on page two. It re-checks the phone number because it can still be edited on page
    /// one. An empty new password is rejected once the code is accepted.
    /// </summary>
    void FindPutUp()
    {
        ViewBase.TipsDictionary["TipsName"] = "OptionTips";
        if (Find1PhoneNumberInput.text != string.Empty)
        {

            if (Util.IsPhoneNumber(Find1PhoneNumberInput.text))
            {
                if (Find2SignCodeInput.text != string.Empty)
                {
                    // Both the number and the code go to the server, and the password field is not
                    // looked at until the reply arrives.
                    NetworkManagerInstance.SendCheckPhoneSignRequest(Find1PhoneNumberInput.text, Find2SignCodeInput.text, (obj) =>
                     {
                         HTTPResponse responses = (HTTPResponse)obj.Body;

                         // Unlike the send-code reply, this one is deserialized into
                         // ServerSignResponseModel, and only its code and msg are used.
                         ServerSignResponseModel LoginModel = JsonMapper.ToObject<ServerSignResponseModel>(responses.DataAsText);
                         switch (LoginModel.code)
                         {
                             case "000000":
                                 if (FindPassWordInput.text != string.Empty)
                                 {
                                     // ChangePassword reads the phone and password fields when it
                                     // runs here. It gets whatever they hold at the moment the
                                     // code check succeeds.
                                     ChangePassword();
                                 }
                                 else
                                 {
                                     ViewBase.TipsDictionary["ContentText"] = "请输入密码";
                                     TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                                 }
                                 break;
                             case "100216":
                                 ViewBase.TipsDictionary["ContentText"] = LoginModel.msg;
                                 TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                                 break;
                             case "100215":
                                 ViewBase.TipsDictionary["ContentText"] = LoginModel.msg;
                                 TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                                 break;
                         }
                     }, (obj) =>
                     {
                         // A transport failure of the check request shows a fixed tip instead of a
                         // server message.
                         ViewBase.TipsDictionary["ContentText"] = "验证请求发送失败";
                         TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                     });
                }
                else
                {
                    ViewBase.TipsDictionary["ContentText"] = "请输入验证码";
                    TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
                }

            }
            else
            {
                ViewBase.TipsDictionary["ContentText"] = "手机号格式不正确，请重新输入";
                TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
            }
        }
        else
        {
            ViewBase.TipsDictionary["ContentText"] = "请你输入手机号";
            TipsPlanelView.Instance.ShowTips(ViewBase.TipsDictionary, null);
        }

    }



}
