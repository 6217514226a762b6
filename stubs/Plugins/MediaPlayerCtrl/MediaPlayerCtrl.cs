// Stand-in for Easy Movie Texture's MediaPlayerCtrl: keeps a player's state and plays a made-up 10 s clip in the frame loop.
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

    public enum MEDIAPLAYER_ERROR { MEDIA_ERROR_UNKNOWN, MEDIA_ERROR_IO }

    public delegate void VideoReady();
    public delegate void VideoEnd();
    public delegate void VideoFirstFrameReady();
    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

    public string m_strFileName;
    public GameObject[] m_TargetMaterial;
    public bool m_bFullScreen;
    public bool m_bAutoPlay = true;
    public bool m_bLoop;

    public VideoReady OnReady;
    public VideoEnd OnEnd;
    public VideoFirstFrameReady OnVideoFirstFrameReady;
    public VideoError OnVideoError;

    /// <summary>
    /// Every file reports 10000 ms and 1280×720 here. No picture ever reaches m_TargetMaterial,
    /// while the real player takes duration, size and frames from the video itself.
    /// </summary>
    const int DurationMs = 10000, Width = 1280, Height = 720;
    [System.NonSerialized] MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    [System.NonSerialized] float positionMs;
    [System.NonSerialized] float volume = 1;
    [System.NonSerialized] bool loading, playWhenReady, firstFrameDue;

    void Start()
    {
        if (m_bAutoPlay && !string.IsNullOrEmpty(m_strFileName) && state == MEDIAPLAYER_STATE.NOT_READY && !loading)
            Load(m_strFileName);
    }

    /// The file becomes READY in the next Update; a missing local file (file:// or an absolute path) gives ERROR.
    public void Load(string strFileName)
    {
        m_strFileName = strFileName;
        state = MEDIAPLAYER_STATE.NOT_READY;
        positionMs = 0;
        loading = true;
        playWhenReady = m_bAutoPlay;
        firstFrameDue = true;
    }

    public void UnLoad()
    {
        state = MEDIAPLAYER_STATE.NOT_READY;
        loading = playWhenReady = false;
        positionMs = 0;
    }

    public void Play()
    {
        switch (state)
        {
            case MEDIAPLAYER_STATE.NOT_READY:
                playWhenReady = true;
                break;
            case MEDIAPLAYER_STATE.END:
            case MEDIAPLAYER_STATE.STOPPED:
                positionMs = 0;
                state = MEDIAPLAYER_STATE.PLAYING;
                break;
            case MEDIAPLAYER_STATE.READY:
            case MEDIAPLAYER_STATE.PAUSED:
                state = MEDIAPLAYER_STATE.PLAYING;
                break;
        }
    }

    public void Pause()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
        playWhenReady = false;
    }

    public void Stop()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING || state == MEDIAPLAYER_STATE.PAUSED) state = MEDIAPLAYER_STATE.STOPPED;
        positionMs = 0;
        playWhenReady = false;
    }

    public void SeekTo(int iSeek)
    {
        positionMs = Mathf.Clamp(iSeek, 0, DurationMs);
    }

    public int GetSeekPosition()
    {
        return (int)positionMs;
    }

    public int GetDuration()
    {
        return Loaded ? DurationMs : 0;
    }

    public MEDIAPLAYER_STATE GetCurrentState()
    {
        return state;
    }

    public void SetVolume(float fVolume)
    {
        // The volume is only stored; no sound is played.
        volume = fVolume;
    }

    public int GetVideoWidth()
    {
        return Loaded ? Width : 0;
    }

    public int GetVideoHeight()
    {
        return Loaded ? Height : 0;
    }

    bool Loaded
    {
        get { return state != MEDIAPLAYER_STATE.NOT_READY && state != MEDIAPLAYER_STATE.ERROR; }
    }

    void Update()
    {
        if (loading)
        {
            loading = false;
            if (!FileFound(m_strFileName))
            {
                state = MEDIAPLAYER_STATE.ERROR;
                if (OnVideoError != null) OnVideoError(MEDIAPLAYER_ERROR.MEDIA_ERROR_IO, MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN);
                return;
            }
            state = MEDIAPLAYER_STATE.READY;
            if (OnReady != null) OnReady();
            if (playWhenReady && state == MEDIAPLAYER_STATE.READY) state = MEDIAPLAYER_STATE.PLAYING;
            return;
        }
        if (state != MEDIAPLAYER_STATE.PLAYING) return;
        if (firstFrameDue)
        {
            firstFrameDue = false;
            if (OnVideoFirstFrameReady != null) OnVideoFirstFrameReady();
            return;
        }
        positionMs += Time.deltaTime * 1000;
        if (positionMs < DurationMs) return;
        if (m_bLoop)
        {
            positionMs %= DurationMs;
            return;
        }
        positionMs = DurationMs;
        state = MEDIAPLAYER_STATE.END;
        if (OnEnd != null) OnEnd();
    }

    static bool FileFound(string name)
    {
        if (string.IsNullOrEmpty(name)) return false;
        if (name.StartsWith("file://")) return File.Exists(name.Substring(7));
        return !Path.IsPathRooted(name) || File.Exists(name);
    }
}
