/*
 * Passes the loaded video lists to a scene's player: the activity scene gets its first URL loaded
 * directly, and the book scene hands the player to BookPlayVideo.
 */
using System;
using MiniWeChat;
using UnityEngine;

/// <summary>
/// 视频切换命令：把视频列表交给扫描场景的播放器
/// </summary>
public class ChangePlayVideoComand : UnitySingleton<ChangePlayVideoComand>
{
    /// <summary>
    /// 活动场景：先提前加载第一个视频，再把播放器所在的面板交给回调
    /// </summary>
    public void ChangeVideoAllInfo(MediaPlayerCtrl mediaPlayer, Action<GameObject> currentObj)
    {
        if (mediaPlayer == null)
        {
            return;
        }
        // Only the first URL is loaded. With an empty list nothing is loaded, but the callback
        // still gets the player's object.
        if (LoadActivityController.resourceUrlList.Count > 0)
        {
            mediaPlayer.Load(LoadActivityController.resourceUrlList[0]);
        }
        if (currentObj != null)
        {
            currentObj(mediaPlayer.gameObject);
        }
    }

    /// <summary>
    /// 图书场景：播放器从书的第一个视频开始
    /// </summary>
    public void ChangeBookVideoAllInfo(MediaPlayerCtrl mediaPlayer)
    {
        // Nothing changes unless there is a player, a BookPlayVideo instance and at least one book
        // URL. SetPath on the instance then works from that list.
        if (mediaPlayer == null || BookPlayVideo.instance == null || BookButtonManager.resourceUrlList.Count == 0)
        {
            return;
        }
        BookPlayVideo.mediaPlayer = mediaPlayer;
        BookPlayVideo.instance.SetPath();
    }
}
