/*
 * Loads a downloaded Vuforia dataset from an absolute path, makes it active on the ObjectTracker,
 * moves its trackables under this GameObject and passes them to the callback. The tracker is
 * stopped while the dataset is created and loaded. It is started again on both the success path
 * and the load-failure path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SelfCreated.Scripts.Utility;
using UnityEngine;
using Vuforia;

/// <summary>
/// 从 Util.DataPath/QCAR/ 读取下载好的识别数据集（xml + dat），激活后返回其中的所有识别目标
/// </summary>
public class SDCardDataSetLoader : MonoBehaviour
{
    /// <summary>
    /// xmlName 为 QCAR 文件夹下数据集 xml 的文件名，如 "xxx.xml"
    /// </summary>
    public void LoadDataSet(string xmlName, Action<IEnumerable<TrackableBehaviour>> callBack)
    {
        string path = Util.DataPath + "QCAR/" + xmlName;
        // A missing file returns before the tracker is touched. On this failure and on a load
        // failure the callback is never called, so callers get no empty list.
        if (!DataSet.Exists(path, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
        {
            Util.LogError("识别数据集不存在：" + path);
            return;
        }
        ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        // 换数据集时识别器要先停下
        tracker.Stop();
        DataSet dataSet = tracker.CreateDataSet();
        if (!dataSet.Load(path, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
        {
            Util.LogError("识别数据集读取失败：" + path);
            tracker.Start();
            return;
        }
        tracker.ActivateDataSet(dataSet);
        tracker.Start();

        List<TrackableBehaviour> trackables = dataSet.GetTrackableBehaviours().ToList();
        foreach (TrackableBehaviour trackable in trackables)
        {
            // After reparenting, every trackable of this dataset sits under the loader in the
            // scene hierarchy.
            trackable.transform.parent = transform;
        }
        if (callBack != null)
        {
            callBack(trackables);
        }
    }
}
