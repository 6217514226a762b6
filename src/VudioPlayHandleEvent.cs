/*
 * Plays a looping clip while the trackable on this GameObject is detected or tracked, and pauses
 * it otherwise. On first detection it loads the clip from the entry in
 * BookButtonManager.instance.vudioLocalUrl whose file name equals Mp3Name. A subclass can override
 * Mp3Name to play a different file.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Vuforia;

/// <summary>
/// 图书页的背景音乐（3.mp3）：识别到这一页时播放，丢失时暂停。音乐由 BookButtonManager 下载到本地
/// </summary>
public class VudioPlayHandleEvent : MonoBehaviour, ITrackableEventHandler
{
    private AudioSource audioSource;

    protected virtual string Mp3Name
    {
        get { return "3.mp3"; }
    }

    void Start()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        TrackableBehaviour trackable = GetComponent<TrackableBehaviour>();
        // Without a TrackableBehaviour on this object no handler is registered, so the sound never
        // starts.
        if (trackable)
        {
            trackable.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            StartCoroutine(PlayMp3());
        }
        else
        {
            audioSource.Pause();
        }
    }

    IEnumerator PlayMp3()
    {
        // The clip is fetched only once, and later detections play the cached clip again.
        if (audioSource.clip == null)
        {
            string url = BookButtonManager.instance.vudioLocalUrl.Find(u => Path.GetFileName(u) == Mp3Name);
            // When no URL matches, the coroutine ends quietly and nothing plays.
            if (url == null)
            {
                yield break;
            }
            WWW www = new WWW(url);
            yield return www;
            audioSource.clip = www.audioClip;
        }
        audioSource.Play();
    }
}
