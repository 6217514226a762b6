/*
 * Records a voice clip of at most 30 seconds, plays it back, and saves the clip address, text and
 * title. One button drives a state machine through RecordButtonEvents: UnKnown, then Recording,
 * StopRecord, Playing and PlayOver, then back to Playing on each later press. Update draws the
 * button sprite and a seconds label for the current state, and it ends recording or playback when
 * time runs out. ReStartButtonOnClick returns to UnKnown. NextButtonOnClick writes the results to
 * PlayerPrefs and pushes the finish context.
 */
using UnityEngine;
using UnityEngine.UI;
using QuavaVan;
using Assets.SelfCreated.Scripts.Utility;

public class MyShowStep3PanelView : Assets.SelfCreated.Scripts.Framework.Core.View
{
    private enum RecordState//录音状态
    {
        UnKnown,
        Recording,
        StopRecord,
        Playing,
        PlayOver
    }

    /// <summary>
    /// Set in Start to the view that started most recently.
    /// </summary>
    public static MyShowStep3PanelView Instance;
    public string MyShowRecordUrl = string.Empty;
    public string MyShowWenZiContent = string.Empty;
    public string ContentTitle = string.Empty;

    public GameObject RecordButton;
    public GameObject TipText;
    public GameObject ReStartButton;
    public GameObject WenZi;

    public Sprite KaiShiLuYinSprite;
    public Sprite LuYinZhongSprite;
    public Sprite BoFangSprite;

    /// <summary>
    /// In seconds. It is copied into CurrentTimeLimit each time recording starts and counted down
    /// in Update.
    /// </summary>
    float RecordTimeLimit = 30;
    private float CurrentTimeLimit;
    /// <summary>
    /// Length of the last recording in seconds. Update times the end of playback against this
    /// value.
    /// </summary>
    public float RecordLength;
    private float CurrentPlayingTime;
    /// <summary>
    /// StartRecord, PlayRecord and the saved .amr address all use this name, so they all refer to
    /// the same clip.
    /// </summary>
    public string RecordFileName = "MyShowRecord";
    public InputField TitleInputField;
    private RecordState CurrentState;

    #region 视图初始化
    void Start()
    {
        Instance = this;
        CurrentState = RecordState.UnKnown;
        ReStartButton.SetActive(false);
    }
    #endregion

    #region 录音和播放
    public void RecordButtonEvents()
    {
        switch (CurrentState)
        {
            case RecordState.UnKnown:
                CurrentTimeLimit = RecordTimeLimit;
                UnityPlugin.Instance.StartRecord(RecordFileName);
                CurrentState = RecordState.Recording;
                ReStartButton.SetActive(true);
                break;
            case RecordState.Recording:
                // The plugin value is divided by 1000; for example, "12500" becomes 12.5.
                // float.Parse throws if the value is not a number.
                RecordLength = (float.Parse(UnityPlugin.Instance.recordLength) / 1000);
                UnityPlugin.Instance.StopRecord();
                CurrentState = RecordState.StopRecord;
                break;
            case RecordState.StopRecord:
                CurrentPlayingTime = 0.0f;
                UnityPlugin.Instance.PlayRecord(RecordFileName);
                CurrentState = RecordState.Playing;
                break;
            case RecordState.Playing:
                CurrentPlayingTime = RecordLength;
                UnityPlugin.Instance.StopPlayRecord();
                CurrentState = RecordState.PlayOver;
                break;
            // Pressing again after playback ends replays from zero. Only ReStartButtonOnClick
            // leads back to recording.
            case RecordState.PlayOver:
                CurrentPlayingTime = 0.0f;
                UnityPlugin.Instance.PlayRecord(RecordFileName);
                CurrentState = RecordState.Playing;
                break;
        }
    }

    /// <summary>
    /// 点击重录的点击事件
    /// </summary>
    public void ReStartButtonOnClick()
    {
        TipText.GetComponent<Text>().text = "点击录音";
        RecordButton.GetComponent<Image>().sprite = KaiShiLuYinSprite;

        // A recording or playback still running is stopped; the old file is replaced when the next
        // recording starts with the same name.
        if (CurrentState == RecordState.Recording)
        {
            UnityPlugin.Instance.StopRecord();
        }
        else if (CurrentState == RecordState.Playing)
        {
            UnityPlugin.Instance.StopPlayRecord();
        }
        CurrentState = RecordState.UnKnown;
        ReStartButton.SetActive(false);
    }
    #endregion

    #region 面板按钮事件
    public void LastButtonOnClick()
    {
        Singleton<ContextManager>.Instance.Push(MyShowStep2PanelContext.Instance);
    }

    public void NextButtonOnClick()
    {
        if(string.IsNullOrEmpty(TitleInputField.text))
        {
            Util.ShowMessage("提示", "请先输入内容标题", MessageBoxButtons.OK, () => { return; });
        }
        else
        {
            // A recording still running is stopped first; with none made, no recording is saved.
            if (CurrentState == RecordState.Recording)
            {
                RecordButtonEvents();
            }
            MyShowRecordUrl = CurrentState == RecordState.UnKnown ? string.Empty : "file://" + Application.persistentDataPath + "/" + RecordFileName + ".amr";
            MyShowWenZiContent = WenZi.GetComponent<InputField>().text;
            PlayerPrefs.SetString(PlayerPrefsEnum.MyShowRecordUrl.ToString(), MyShowRecordUrl);
            PlayerPrefs.SetString(PlayerPrefsEnum.MyShowWenZi.ToString(), MyShowWenZiContent);
            PlayerPrefs.SetString(PlayerPrefsEnum.MyShowContentTitle.ToString(), TitleInputField.text);
            PlayerPrefs.Save();
            Singleton<ContextManager>.Instance.Push(MyShowFinishPanelContext.Instance);
        }
    }
    #endregion

    #region Update
    void Update()
    {
        if (CurrentState == RecordState.UnKnown)
        {
            TipText.GetComponent<Text>().text = "点击录音";
        }
        else if (CurrentState == RecordState.Recording)
        {
            RecordButton.GetComponent<Image>().sprite = LuYinZhongSprite;

            // When the countdown reaches zero, recording stops just as it does on a manual press,
            // and the state moves to StopRecord.
            if (CurrentTimeLimit > 0)
            {
                CurrentTimeLimit -= Time.deltaTime;
            }
            else
            {
                CurrentTimeLimit = 0.0f;
                RecordLength = (float.Parse(UnityPlugin.Instance.recordLength) / 1000);
                UnityPlugin.Instance.StopRecord();
                CurrentState = RecordState.StopRecord;
            }
            // The label shows whole seconds taken from the leading characters of ToString. For
            // example, 7.83 gives "00 : 07" and 23.4 gives "00 : 23".
            if (CurrentTimeLimit < 10f)
            {
                TipText.GetComponent<Text>().text = "00 : 0" + CurrentTimeLimit.ToString().Substring(0, 1);
            }
            else
            {
                TipText.GetComponent<Text>().text = "00 : " + CurrentTimeLimit.ToString().Substring(0, 2);
            }
        }
        else if (CurrentState == RecordState.StopRecord)
        {
            RecordButton.GetComponent<Image>().sprite = BoFangSprite;

            if (RecordLength < 10f)
            {
                TipText.GetComponent<Text>().text = "00 : 0" + RecordLength.ToString().Substring(0, 1);
            }
            else
            {
                TipText.GetComponent<Text>().text = "00 : " + RecordLength.ToString().Substring(0, 2);
            }
        }
        else if (CurrentState == RecordState.Playing)
        {
            RecordButton.GetComponent<Image>().sprite = LuYinZhongSprite;

            // Playback progress is estimated from frame time. Once it reaches RecordLength, the
            // state moves to PlayOver without any press.
            if (CurrentPlayingTime < RecordLength)
            {
                CurrentPlayingTime += Time.deltaTime;
            }
            else
            {
                CurrentPlayingTime = RecordLength;
            }
            if (CurrentPlayingTime >= RecordLength)
            {
                CurrentPlayingTime = RecordLength;
                CurrentState = RecordState.PlayOver;
            }
            if (CurrentPlayingTime < 10f)
            {
                TipText.GetComponent<Text>().text = "00 : 0" + CurrentPlayingTime.ToString().Substring(0, 1);
            }
            else
            {
                TipText.GetComponent<Text>().text = "00 : " + CurrentPlayingTime.ToString().Substring(0, 2);
            }
        }
        else if (CurrentState == RecordState.PlayOver)
        {
            RecordButton.GetComponent<Image>().sprite = BoFangSprite;

            // PlayOver keeps showing the full clip length.
            CurrentPlayingTime = RecordLength;
            if (CurrentPlayingTime < 10f)
            {
                TipText.GetComponent<Text>().text = "00 : 0" + CurrentPlayingTime.ToString().Substring(0, 1);
            }
            else
            {
                TipText.GetComponent<Text>().text = "00 : " + CurrentPlayingTime.ToString().Substring(0, 2);
            }
        }
    }
    #endregion
}
