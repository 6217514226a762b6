/*
 * Drives the enterprise scene's player through BookPlayVideo.mediaPlayer. Update moves the
 * progress bar every frame, IsPlayAudio applies Paues to the video and the ImageTargets music, and
 * ChangeUIValue wires the sliders to SetVolume and SetProgress.
 */
using UnityEngine;

/// <summary>
/// 企业展示场景的播放模块：播放/暂停当前视频（GetMediaPlayerCtrl 选中的）和背景音乐，进度条和音量条
/// </summary>
public class EnterPrisePlayModoule : MonoBehaviour
{
    /// <summary>
    /// true 为播放，false 为暂停
    /// </summary>
    public static bool Paues = true;
    public static UnityEngine.UI.Slider Progress;
    public static UnityEngine.UI.Slider VolumPanel;

    void Update()
    {
        MediaPlayerCtrl media = BookPlayVideo.mediaPlayer;
        if (media != null && Progress != null && media.GetDuration() > 0)
        {
            // At 30000 of 120000 the bar shows 0.25. A zero duration is skipped, so there is no
            // division by zero.
            Progress.value = (float)media.GetSeekPosition() / media.GetDuration();
        }
    }

    /// <summary>
    /// 按 Paues 播放或暂停
    /// </summary>
    public void IsPlayAudio()
    {
        MediaPlayerCtrl media = BookPlayVideo.mediaPlayer;
        // The music is the AudioSource on ImageTargets. Without ImageTargets or that component,
        // only the video is handled.
        AudioSource music = EnterPriseLoadController.ImageTargets == null ? null : EnterPriseLoadController.ImageTargets.GetComponent<AudioSource>();
        if (Paues)
        {
            if (media != null) media.Play();
            if (music != null) music.Play();
        }
        else
        {
            if (media != null) media.Pause();
            if (music != null) music.Pause();
        }
    }

    /// <summary>
    /// 绑定当前界面的进度条和音量条
    /// </summary>
    public void ChangeUIValue()
    {
        // Removing first keeps a single listener when ChangeUIValue runs again on the same
        // sliders.
        VolumPanel.onValueChanged.RemoveListener(SetVolume);
        VolumPanel.onValueChanged.AddListener(SetVolume);
        Progress.onValueChanged.RemoveListener(SetProgress);
        Progress.onValueChanged.AddListener(SetProgress);
    }

    void SetVolume(float f)
    {
        if (BookPlayVideo.mediaPlayer != null)
        {
            BookPlayVideo.mediaPlayer.SetVolume(f);
        }
    }

    /// <summary>
    /// 拖动进度条跳转；Update 每帧写回的进度差别不到 5%，不会引起跳转
    /// </summary>
    void SetProgress(float f)
    {
        MediaPlayerCtrl media = BookPlayVideo.mediaPlayer;
        if (media != null && media.GetDuration() > 0 && Mathf.Abs(f - (float)media.GetSeekPosition() / media.GetDuration()) > 0.05f)
        {
            // With f at 0.5 and a duration of 120000, this seeks to 60000.
            media.SeekTo((int)(f * media.GetDuration()));
        }
    }
}
