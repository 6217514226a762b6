/*
 * Reacts to a recognised or lost image target. Shared statics hold the current player's transform,
 * the visible model and the scan mode, which other scripts read. ChangeVideoAllInfo makes a player
 * current and plays it; HideScanGameObject pauses that same player.
 */
using System;
using MiniWeChat;
using UnityEngine;

/// <summary>
/// 识别切换命令（挂在 ImageTargets 上）：识别到标识卡时显示它的模型或播放它的视频，丢失时收起
/// </summary>
public class EnterPriseChangeComand : UnitySingleton<EnterPriseChangeComand>
{
    /// <summary>
    /// 扫描模式
    /// </summary>
    public static SacnModelEnum typEnum;

    /// <summary>
    /// 识别到标识卡后通知加载控制器（由它读取 CurrentScanTransform）
    /// </summary>
    public static Action ActivteImgtarget;

    /// <summary>
    /// 当前识别到的视频面板
    /// </summary>
    public static Transform CurrentScanTransform;

    /// <summary>
    /// 当前显示的模型
    /// </summary>
    public static GameObject ObjModle;

    private MediaPlayerCtrl media;

    /// <summary>
    /// 切换到这个播放器：显示它面板下的模型（加载时实例化的 "(Clone)"），并播放视频（还没有片源时取第一个视频），它就是上一个/下一个切换的当前视频
    /// </summary>
    public void ChangeVideoAllInfo(MediaPlayerCtrl mediaPlayer)
    {
        if (mediaPlayer == null)
        {
            return;
        }
        media = mediaPlayer;
        // CurrentScanTransform is set before ActivteImgtarget fires, because the listener reads
        // it.
        CurrentScanTransform = media.transform;
        if (ActivteImgtarget != null)
        {
            ActivteImgtarget();
        }

        GameObject model = null;
        // Every child is checked and the last one whose name ends in "(Clone)" wins. With none,
        // ObjModle keeps the earlier model.
        for (int i = 0; i < media.transform.childCount; i++)
        {
            Transform child = media.transform.GetChild(i);
            if (child.name.EndsWith("(Clone)"))
            {
                model = child.gameObject;
            }
        }
        if (model != null)
        {
            ObjModle = model;
            ObjModle.SetActive(true);
        }
        // The first URL is loaded only while this player has no file name, so a player keeps its
        // own video after that.
        if (string.IsNullOrEmpty(media.m_strFileName) && EnterPriseLoadController.resourceUrlList.Count > 0)
        {
            media.Load(EnterPriseLoadController.resourceUrlList[0]);
        }
        // The file name is recorded after any load, so other scripts see which video is current.
        EnterPriseMainBunttonManager.CurrentMovieUrl = media.m_strFileName;
        media.Play();
    }

    /// <summary>
    /// 标识卡丢失：暂停视频；丢失后不保持显示时隐藏模型
    /// </summary>
    public void HideScanGameObject()
    {
        if (media != null)
        {
            media.Pause();
        }
        // When isLoastShow is true, the model stays visible after loss.
        if (ObjModle != null && !EnterPriseLoadController.isLoastShow)
        {
            ObjModle.SetActive(false);
        }
    }
}
