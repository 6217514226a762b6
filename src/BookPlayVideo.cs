/*
 * Plays a book's page videos through one shared MediaPlayerCtrl, with sources taken from
 * BookButtonManager.resourceUrlList. Start binds the progress and volume sliders and the
 * play/pause images. ChangeMedia saves the outgoing video's seek position in getVideoPostions,
 * loads the chosen URL, and OnReadyVideo resumes it at the position saved for that index. Each
 * frame, Update copies the playback fraction into the progress slider and applies the static Paues
 * flag. A one-second repeating check shows a Loading child while progress is not advancing.
 * mediaPlayer must be set before SetPath, ChangeMedia or that check runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;
using Assets.SelfCreated.Scripts.Utility;

public class BookPlayVideo : MonoBehaviour
{
    public static MediaPlayerCtrl mediaPlayer;
    private Slider Progress;
    private Slider VolumPanel;
    /// <summary>
    /// True means playing: Update calls Play and shows the pause sprite while it is set.
    /// </summary>
    public static bool Paues = true;
    public static float volum = 0.5f;

    public static string bookUrl;
    public Sprite PauseSprite;
    public Sprite PlaySprite;
    private Image PlayOrPause, playOrPauseH;

    /// <summary>
    /// Playback fraction from 0 to 1, written by Update and reset to 0 on each switch.
    /// </summary>
    private float VoideValue;
    /// <summary>
    /// One saved seek position per entry of resourceUrlList, at the same index.
    /// </summary>
    public static int[] getVideoPostions;
    public static int index;
    /// <summary>
    /// Fraction seen on the previous Loading check, kept to detect a stall.
    /// </summary>
    private float value;
    public static BookPlayVideo instance;
    public Sprite fullplay;
    public Sprite fullpause;
    public Image playorpauseFull;


    // Use this for initialization
    void Start()
    {
        instance = this;
        // Must come first because it assigns VolumPanel and hooks SetVloume to it.
        ChangeUIValue();
        VolumPanel.value = 0.5f;
        PlayOrPause = GameObject.Find("Canvas/VerticalUI/TopBar/PlayOrPause").GetComponent<Image>();
        playOrPauseH = GameObject.Find("Canvas").transform.FindChild("HerizontalUI/TopBar/PlayOrPause").GetComponent<Image>();
    }

    /// <summary>
    /// 获取视频控制器
    /// </summary>
    public static MediaPlayerCtrl GetMediaPlayerCtrl(string videoName = null)
    {
        MediaPlayerCtrl[] mediaPlayerCtrls = null;
        mediaPlayerCtrls = FindObjectsOfType<MediaPlayerCtrl>();
        // With no players in the scene this returns null and leaves the static mediaPlayer as it
        // was.
        if (mediaPlayerCtrls.Length > 0)
        {

            if (videoName == null)
            {
                mediaPlayer = mediaPlayerCtrls[0];
            }
            else
            {
                int count = 0;
                foreach (var item in mediaPlayerCtrls)
                {
                    count++;
                    // Expects names shaped like "prefix_name"; a name without '_' throws. If
                    // several match, the last one wins, and if none match, the previous
                    // mediaPlayer is returned.
                    if (item.transform.name.Split('_')[1] == videoName)
                    {
                        mediaPlayer = item;
                    }
                    Debug.Log(item.transform.name.Split('_')[1] + "      >> count:  " + count);
                }
            }
            return mediaPlayer;
        }
        return null;
    }


    public void SetPath()
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.SetVolume(0.5f);
            mediaPlayer.m_strFileName = setUrl(0);
            mediaPlayer.Load(mediaPlayer.m_strFileName);
            ChangeMedia(0);
        }
    }

    /// <summary>
    /// 获取书页地址
    /// </summary>
    public string setUrl(int index)
    {
        return BookButtonManager.resourceUrlList[index];
    }

    /// <summary>
    /// 切换视频
    /// </summary>
    public void ChangeMedia(int i)
    {
        if (GetComponent<ButtonControl>().isMenu)
        {
            GetComponent<ButtonControl>().isMenu = false;
        }
        Paues = true;
        // Runs before the new URL is loaded, so the outgoing video's position is saved and the
        // array is sized for OnReadyVideo.
        getVideoPosition(mediaPlayer);
        // Cancelling first keeps repeated switches from stacking several timers.
        CancelInvoke("VideoChangeValue");
        VoideValue = 0.0f;
        InvokeRepeating("VideoChangeValue", 1f, 1f);
        index = i;
        // Set before Load so the callback fires for this load.
        mediaPlayer.OnReady = OnReadyVideo;
        mediaPlayer.Load(setUrl(i));
    }

    /// <summary>
    /// 获取播放断点
    /// </summary>
    public int[] getVideoPosition(MediaPlayerCtrl media)
    {
        // Reallocating when the URL count changes resets every saved position to 0.
        if (getVideoPostions == null || getVideoPostions.Length != BookButtonManager.resourceUrlList.Count)
        {
            getVideoPostions = new int[BookButtonManager.resourceUrlList.Count];//获取   视频播放断点
        }

        for (int i = 0; i < BookButtonManager.resourceUrlList.Count; i++)
        {
            // Exact string match; with no match, no position is saved.
            if (media.m_strFileName == BookButtonManager.resourceUrlList[i])
            {
                getVideoPostions[i] = media.GetSeekPosition();
                Util.LogError(Path.GetFileName(media.m_strFileName) + "获取  播放断点》》》》》+" + i + "      " + getVideoPostions[i], null);
                return getVideoPostions;
            }
        }
        return getVideoPostions;
    }

    private void OnReadyVideo()
    {
        mediaPlayer.Play();
        // A fresh entry is 0, so a never-played video starts from the beginning.
        mediaPlayer.SeekTo(getVideoPostions[index]);
    }

    private void VideoChangeValue()
    {
        if (mediaPlayer.GetComponent<Renderer>().enabled && mediaPlayer.gameObject.activeSelf && Paues)
        {
            // E.g. 0.42 on two consecutive ticks shows Loading, while 0.42 then 0.45 hides it; a
            // fraction of 0 also shows it.
            if (value == VoideValue || value == 0)
            {
                mediaPlayer.transform.FindChild("Loading").gameObject.SetActive(true);
            }
            else
            {
                mediaPlayer.transform.FindChild("Loading").gameObject.SetActive(false);
            }
            value = VoideValue;
        }
        else
        {
            mediaPlayer.transform.FindChild("Loading").gameObject.SetActive(false);
        }



    }


    // Update is called once per frame
    void Update()
    {
        if (mediaPlayer != null && Progress != null)
        {
            // Avoids dividing by a zero duration.
            if (mediaPlayer.GetSeekPosition() == 0 || mediaPlayer.GetDuration() == 0)
            {
                VoideValue = 0;
            }
            else
            {
                // Casting before dividing avoids integer division; e.g. 30000 / 120000 gives 0.25.
                VoideValue = (float)mediaPlayer.GetSeekPosition() / mediaPlayer.GetDuration();
            }
            // This fires SetProgress, but its 0.05 threshold turns the echo into a no-op.
            Progress.value = VoideValue;
            if (mediaPlayer.GetComponent<Renderer>().enabled && mediaPlayer.gameObject.activeSelf)
            {
                if (Paues)
                {
                    mediaPlayer.Play();
                    PlayOrPause.sprite = PauseSprite;
                    playOrPauseH.sprite = PauseSprite;
                    playorpauseFull.sprite = fullpause;
                }
                else
                {
                    mediaPlayer.Pause();
                    PlayOrPause.sprite = PlaySprite;
                    playOrPauseH.sprite = PlaySprite;
                    playorpauseFull.sprite = fullplay;
                }
            }
            else if (
                    !mediaPlayer.GetComponent<Renderer>().enabled)
            {
                mediaPlayer.Pause();
            }

        }
    }

    /// <summary>  
    /// 返回主界面  
    /// </summary>  
    public void ReturnMainSence()
    {
        Application.LoadLevel("MainScene");
    }

    /// <summary>
    /// 获取绑定 进度条 和音量调节控件
    /// </summary>
    public void ChangeUIValue()
    {

        Progress = GetComponent<ButtonControl>().Progress;
        VolumPanel = GetComponent<ButtonControl>().VolumPanel;
        VolumPanel.onValueChanged.AddListener(SetVloume);
        Progress.onValueChanged.AddListener(SetProgress);
    }

    void SetVloume(float f)
    {
        if (mediaPlayer != null)
        {
            mediaPlayer.SetVolume(f);
        }
        volum = f;
    }


    /// <summary>
    /// 设置进度
    /// </summary>
    public void SetProgress(float f)
    {

        // Seeks only when the slider differs from the actual fraction by more than 0.05, so only a
        // real drag seeks. E.g. with duration 200000 at 100000 (0.5), dragging to 0.6 seeks to
        // 120000.
        if (mediaPlayer != null && Progress && Mathf.Abs(Progress.value - (float)mediaPlayer.GetSeekPosition() / mediaPlayer.GetDuration()) > 0.05)
        {
            mediaPlayer.SeekTo((int)(Progress.value * mediaPlayer.GetDuration()));
        }
    }
}
