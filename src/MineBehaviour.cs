/*
 * Holds the login, sign-up and password-reset controls of the "mine" page as inspector fields, and
 * keeps the last awakened copy in a static Instance. Button wiring runs in Start, and a static
 * regex check decides whether a string is an accepted phone number.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework;
using Assets.SelfCreated.Scripts.Utility;
using Assets.SelfCreated.Scripts.Framework.Interfaces;

public class MineBehaviour : View
{

    public static MineBehaviour Instance;
    public List<Button> MineButtons = new List<Button>();
    public List<Button> ReturnLastSecondPageButtons = new List<Button>();

    public Button WeChatLoginButton;
    public Button QQLoginButton;
    public Button SignButton;
    public Button FindPasswordButton;
    public Button PutUpButton;
    public Button NextStepButton;

    public Button SignSendSecretCodeButton;
    public Button FindSendSecretCodeButton;

    public Button LoginShowPwButton;
    public Button FindShowPwButton;
    public Button SignShowPwButton;
    public Button SignLoginButton;
    public Button FindPutUpButton;

    public Button LoginPageLoginButton;
    public InputField SignPhoneNumberInput;
    public InputField SignPassWordInput;
    public InputField SignCodeInput;
    public InputField LoginPassWordInput;
    public InputField LoginPhoneNumberInput;
    public InputField Find1PhoneNumberInput;
    public InputField Find2SignCodeInput;
    public InputField FindPassWordInput;
    public GameObject MinePage;
    public GameObject LoginPage;
    public GameObject FindPasswordPage1;
    public GameObject SignPage;
    DOTweenAnimation MinaPageDT;
    DOTweenAnimation LoginPageDT;
    DOTweenAnimation FindPasswordPage1DT;
    DOTweenAnimation FindPasswordPage2DT;
    private void Awake()
    {
        // Each Awake overwrites Instance, so with several copies it refers to the last one
        // awakened.
        Instance = this;
    }
    // Use this for initialization
    private void Start()
    {
        InitButttonEvents();
    }
    private void InitButttonEvents()
    {
        // Each button in MineButtons gets a listener with an empty body, as does
        // FindSendSecretCodeButton below.
        foreach (var button in MineButtons)
        {
            button.onClick.AddListener(() =>
            {
            });
        }
        FindSendSecretCodeButton.onClick.AddListener(() =>
        {

        });
    }
    private void SendCodeSuccessCallBack(IMessage obj)
    {
    }
    private void Update()
    {


    }

    /// <summary>
    /// Accepts exactly 11 digits: a 1, then 3 with any digit or one of the listed two-digit groups,
    /// then eight digits. Example: "13912345678" matches through 1, 39 and 12345678, while
    /// "12012345678" fails at 20; null input throws from Regex.IsMatch.
    /// </summary>
    public static bool IsPhoneNumber(string phoneNumberText)
    {
        return new Regex(@"^[1]([3][0-9]{1}|47|45|50|51|52|53|55|56|57|58|59|70|77|78|80|81|82|85|86|88|89)[0-9]{8}$").IsMatch(phoneNumberText);
    }
}
