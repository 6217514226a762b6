/*
 * Keeps one looping AudioSource, added in Awake. Each call either stops it, or loads a clip by its
 * Resources path and plays it.
 */
using UnityEngine;

/// <summary>
/// 背景音乐：Resources 下的音频循环播放
/// </summary>
public class SoundManager : Manager
{
    private AudioSource backSound;

    void Awake()
    {
        backSound = gameObject.AddComponent<AudioSource>();
        backSound.loop = true;
    }

    /// <summary>
    /// canPlay 为 false 时停止背景音乐
    /// </summary>
    public void PlayBacksound(string name, bool canPlay)
    {
        if (!canPlay)
        {
            backSound.Stop();
            return;
        }
        // The clip is loaded again on every call. Play restarts from the beginning even when the
        // same name is already playing.
        backSound.clip = Resources.Load<AudioClip>(name);
        backSound.Play();
    }
}
