/*
 * Shows modal-style message boxes and keeps one copy of the scene's Main object across level
 * loads. Start creates the UIManager and ContextManager singletons, and OnLevelWasLoaded reruns it
 * after removing a duplicate Main. ShowMessage is the entry point: the IsShowMessage flag lets
 * only one box open at a time, and the call is routed by button layout to a builder. Each builder
 * loads a prefab from Resources, puts it under GameManager/TipsCanvas, fills in the title and
 * context text, and wires each button to reopen the gate, run the caller's action and destroy the
 * box. The button-less box instead closes itself one second later through InvokeDestroy.
 */
using System;
using Assets.SelfCreated.Scripts.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaVan
{
    public class UiRoot : Manager
    {
        private int num;
        /// <summary>
        /// Holds the latest button-less box so the delayed InvokeDestroy can find and remove it.
        /// </summary>
        private GameObject Nothing;
        /// <summary>
        /// Gate shared by all boxes: true means a new box may open. ShowMessage sets it false, and
        /// every close path (a button handler or InvokeDestroy) sets it back to true.
        /// </summary>
        private bool IsShowMessage = true;

        /// <summary>
        /// Also called from OnLevelWasLoaded after a duplicate Main is removed, so the singletons
        /// are created again after a level load.
        /// </summary>
        public void Start()
        {
            Singleton<UIManager>.Create();
            Singleton<ContextManager>.Create();
        }
        /// <summary>
        /// With two or more Main objects found, only the one at index 1 is destroyed. For example,
        /// three found means one destroyed and two left.
        /// </summary>
        public void OnLevelWasLoaded()
        {
            Main[] main = FindObjectsOfType(typeof(Main)) as Main[];
            if (main.Length >= 2)
            {
                Destroy(main[1].gameObject);
                Start();
            }
        }

        /// <summary>
        /// Runs by name one second after ShowMessageNothing. The null check also catches a box that
        /// has already been destroyed, because Unity's == treats destroyed objects as null.
        /// </summary>
        private void InvokeDestroy()
        {
            IsShowMessage = true;
            if(Nothing != null)
            {
                Destroy(Nothing);
            }
        }

        /// <summary>
        /// The actions are read by position, one for each button in left-to-right naming order.
        /// Nothing needs none, OK and OKHorizontal need one, OKCancel, RetryCancel and YesNo need
        /// two, and AbortRetryIgnore and YesNoCancel need three. Passing fewer throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void ShowMessage(string title, string message, MessageBoxButtons messageBoxButtons, params Action[] actions)
        {
            // While a box is open, the request is dropped rather than queued, so the caller gets
            // no box and its actions never run.
            if (!IsShowMessage)
            {
                return;
            }
            // The gate is closed before dispatch, so any ShowMessage call made while the box is
            // being built is refused too.
            IsShowMessage = false;
            switch (messageBoxButtons)
            {
                case MessageBoxButtons.Nothing:
                    ShowMessageNothing(title, message);
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    ShowMessageAbortRetryIgnore(title, message, actions[0], actions[1], actions[2]);
                    break;
                case MessageBoxButtons.OK:
                    ShowMessageOK(title, message, actions[0]);
                    break;
                case MessageBoxButtons.OKCancel:
                    ShowMessageOKCancel(title, message, actions[0], actions[1]);
                    break;
                case MessageBoxButtons.RetryCancel:
                    ShowMessageRetryCancel(title, message, actions[0], actions[1]);
                    break;
                case MessageBoxButtons.YesNo:
                    ShowMessageYesNo(title, message, actions[0], actions[1]);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    ShowMessageYesNoCancel(title, message, actions[0], actions[1], actions[2]);
                    break;
                case MessageBoxButtons.OKHorizontal:
                    ShowMessageOKHorizontal(title, message, actions[0]);
                    break;
            }
        }

        /// <summary>
        /// This is public and neither checks nor closes the gate. Still, its scheduled
        /// InvokeDestroy sets IsShowMessage to true when it fires, even if this was called
        /// directly.
        /// </summary>
        public void ShowMessageNothing(string title, string message)
        {
            Nothing = Instantiate(Resources.Load<GameObject>("View/MessageBox/Nothing"));
            // Assigning transform.parent keeps the world position, so the next two lines reset the
            // local position and scale against the canvas. The canvas is looked up by hierarchy
            // path on every call.
            Nothing.transform.parent = GameObject.Find("GameManager/TipsCanvas").transform;
            Nothing.transform.localPosition = Vector3.one;
            Nothing.transform.localScale = Vector3.one;
            RectTransform rect = Nothing.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.one;
            // The prefab must have Image/Title and Image/Context children with a Text component.
            // If either is missing, Find returns null and the GetComponent call throws.
            Nothing.transform.Find("Image/Title").GetComponent<Text>().text = title;
            Nothing.transform.Find("Image/Context").GetComponent<Text>().text = message;
            // Scheduled by method name as a string, so renaming InvokeDestroy stops the cleanup
            // without a compile error. The delay is one second.
            Invoke("InvokeDestroy", 1f);
        }

        /// <summary>
        /// Each of the three buttons reopens the gate before running its action, so that action can
        /// open a follow-up box. The box is destroyed afterwards, and Unity defers that until the
        /// end of the frame.
        /// </summary>
        private void ShowMessageAbortRetryIgnore(string title, string message, Action abortAction, Action retryAction, Action ignoreAction)
        {
            GameObject abortRetryIgnore = Instantiate(Resources.Load<GameObject>("View/MessageBox/AbortRetryIgnore"));
            abortRetryIgnore.transform.parent = GameObject.Find("GameManager/TipsCanvas").transform;
            abortRetryIgnore.transform.localPosition = Vector3.one;
            abortRetryIgnore.transform.localScale = Vector3.one;
            RectTransform rect = abortRetryIgnore.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.one;
            abortRetryIgnore.transform.Find("Image/Title").GetComponent<Text>().text = title;
            abortRetryIgnore.transform.Find("Image/Context").GetComponent<Text>().text = message;
            // Each lambda captures its own local GameObject, so a click destroys exactly the box
            // it belongs to, not a later one.
            abortRetryIgnore.transform.Find("Image/Abort").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                abortAction();
                Destroy(abortRetryIgnore);
            });
            abortRetryIgnore.transform.Find("Image/Retry").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                retryAction();
                Destroy(abortRetryIgnore);
            });
            abortRetryIgnore.transform.Find("Image/Ignore").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                ignoreAction();
                Destroy(abortRetryIgnore);
            });
        }

        /// <summary>
        /// Unlike most other layouts, this one also raises Util.IsShowingTips for as long as the
        /// box is open. The OK handler lowers it.
        /// </summary>
        private void ShowMessageOK(string title, string message, Action oKAction)
        {
            Util.IsShowingTips = true;
            GameObject ok = Instantiate(Resources.Load<GameObject>("View/MessageBox/OK"));
            ok.transform.parent = GameObject.Find("GameManager/TipsCanvas").transform;
            ok.transform.localPosition = Vector3.one;
            ok.transform.localScale = Vector3.one;
            RectTransform rect = ok.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.one;
            ok.transform.Find("Image/Title").GetComponent<Text>().text = title;
            ok.transform.Find("Image/Context").GetComponent<Text>().text = message;
            ok.transform.Find("Image/OK").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                oKAction();
                Destroy(ok);
                // This is lowered only after the caller's action has run. A box the action opens
                // therefore sees IsShowingTips still true, and this line then clears it even if
                // that new box is an OK box.
                Util.IsShowingTips = false;
            });
        }

        /// <summary>
        /// This works the same as ShowMessageOK, including the Util.IsShowingTips handling, but
        /// loads the OKHorizontal prefab. It still looks for a button named Image/OK.
        /// </summary>
        private void ShowMessageOKHorizontal(string title, string message, Action oKAction)
        {
            Util.IsShowingTips = true;
            GameObject ok = Instantiate(Resources.Load<GameObject>("View/MessageBox/OKHorizontal"));
            ok.transform.parent = GameObject.Find("GameManager/TipsCanvas").transform;
            ok.transform.localPosition = Vector3.one;
            ok.transform.localScale = Vector3.one;
            RectTransform rect = ok.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.one;
            ok.transform.Find("Image/Title").GetComponent<Text>().text = title;
            ok.transform.Find("Image/Context").GetComponent<Text>().text = message;
            ok.transform.Find("Image/OK").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                oKAction();
                Destroy(ok);
                Util.IsShowingTips = false;
            });
        }

        /// <summary>
        /// The OK and Cancel handlers run the same steps with their own actions: reopen the gate,
        /// run the action, then destroy this box.
        /// </summary>
        private void ShowMessageOKCancel(string title, string message, Action oKAction, Action cancelAction)
        {
            GameObject okCanel = Instantiate(Resources.Load<GameObject>("View/MessageBox/OKCancel"));
            okCanel.transform.parent = GameObject.Find("GameManager/TipsCanvas").transform;
            okCanel.transform.localPosition = Vector3.one;
            okCanel.transform.localScale = Vector3.one;
            RectTransform rect = okCanel.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.one;
            okCanel.transform.Find("Image/Title").GetComponent<Text>().text = title;
            okCanel.transform.Find("Image/Context").GetComponent<Text>().text = message;
            okCanel.transform.Find("Image/OK").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                oKAction();
                Destroy(okCanel);
            });
            okCanel.transform.Find("Image/Cancel").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                cancelAction();
                Destroy(okCanel);
            });
        }

        /// <summary>
        /// A Retry and Cancel box, built and closed the same way as the other two-button layouts.
        /// </summary>
        private void ShowMessageRetryCancel(string title, string message, Action retryAction, Action cancelAction)
        {
            GameObject retryCancel = Instantiate(Resources.Load<GameObject>("View/MessageBox/RetryCancel"));
            retryCancel.transform.parent = GameObject.Find("GameManager/TipsCanvas").transform;
            retryCancel.transform.localPosition = Vector3.one;
            retryCancel.transform.localScale = Vector3.one;
            RectTransform rect = retryCancel.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.one;
            retryCancel.transform.Find("Image/Title").GetComponent<Text>().text = title;
            retryCancel.transform.Find("Image/Context").GetComponent<Text>().text = message;
            retryCancel.transform.Find("Image/Retry").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                retryAction();
                Destroy(retryCancel);
            });
            retryCancel.transform.Find("Image/Cancel").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                cancelAction();
                Destroy(retryCancel);
            });
        }

        /// <summary>
        /// A Yes and No box. Each button's action runs only when that button is clicked, and the
        /// other is discarded with the box.
        /// </summary>
        private void ShowMessageYesNo(string title, string message, Action yesAction, Action noAction)
        {
            GameObject yesNo = Instantiate(Resources.Load<GameObject>("View/MessageBox/YesNo"));
            yesNo.transform.parent = GameObject.Find("GameManager/TipsCanvas").transform;
            yesNo.transform.localPosition = Vector3.one;
            yesNo.transform.localScale = Vector3.one;
            RectTransform rect = yesNo.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.one;
            yesNo.transform.Find("Image/Title").GetComponent<Text>().text = title;
            yesNo.transform.Find("Image/Context").GetComponent<Text>().text = message;
            yesNo.transform.Find("Image/Yes").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                yesAction();
                Destroy(yesNo);
            });
            yesNo.transform.Find("Image/No").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                noAction();
                Destroy(yesNo);
            });
        }

        /// <summary>
        /// A three-button Yes, No and Cancel box. The prefab must contain Image/Yes, Image/No and
        /// Image/Cancel, or wiring that button throws.
        /// </summary>
        private void ShowMessageYesNoCancel(string title, string message, Action yesAction, Action noAction, Action cancelAction)
        {
            GameObject yesNoCancel = Instantiate(Resources.Load<GameObject>("View/MessageBox/YesNoCancel"));
            yesNoCancel.transform.parent = GameObject.Find("GameManager/TipsCanvas").transform;
            yesNoCancel.transform.localPosition = Vector3.one;
            yesNoCancel.transform.localScale = Vector3.one;
            RectTransform rect = yesNoCancel.GetComponent<RectTransform>();
            rect.sizeDelta = Vector2.one;
            yesNoCancel.transform.Find("Image/Title").GetComponent<Text>().text = title;
            yesNoCancel.transform.Find("Image/Context").GetComponent<Text>().text = message;
            yesNoCancel.transform.Find("Image/Yes").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                yesAction();
                Destroy(yesNoCancel);
            });
            yesNoCancel.transform.Find("Image/No").GetComponent<Button>().onClick.AddListener(delegate {
                IsShowMessage = true;
                noAction();
                Destroy(yesNoCancel);
            });
            yesNoCancel.transform.Find("Image/Cancel").GetComponent<Button>().onClick.AddListener(delegate {
                // Cancel runs cancelAction like any other button. The box has no separate dismiss
                // path, so the gate stays closed until one of the three buttons is clicked.
                IsShowMessage = true;
                cancelAction();
                Destroy(yesNoCancel);
            });
        }
    }
}
