/*
 * Bridges Unity to static methods on the current Android activity's class, for the album, camera,
 * sound recording and saving images to the gallery. Photos come back through PhotoPicked, which
 * loads the first file in a coroutine, keeps it in ts1, saves its file URL in PlayerPrefs and
 * pushes MyShowStep1_2PanelContext. Recording length is timed on the Unity side between
 * StartRecord and StopRecord.
 */
using System;
using System.Collections;
using System.IO;
using Assets.SelfCreated.Scripts.Utility;
using QuavaVan;
using UnityEngine;

/// <summary>
/// 调用安卓端（当前 Activity 的静态方法）：相册、拍照、录音、保存图片到相册。
/// 安卓端选好照片后用 UnitySendMessage("UnityPlugin", "PhotoPicked", 文件名) 回调，
/// 文件名以 ';' 分隔，相对 persistentDataPath（或绝对路径）
/// </summary>
public class UnityPlugin : MonoBehaviour
{
    public static UnityPlugin Instance
    {
        get { return MiniWeChat.UnitySingleton<UnityPlugin>.GetInstance(); }
    }

    /// <summary>
    /// 最近一次从相册或相机得到的照片
    /// </summary>
    public Texture2D ts1;

    private bool isRecording;
    private DateTime recordStart;
    private int recordMilliseconds;

    /// <summary>
    /// 录音时长（毫秒）：录音中为已录时长，停止后为最后一次的时长
    /// </summary>
    public string recordLength
    {
        get
        {
            if (isRecording)
            {
                // For example, 2.5 seconds after StartRecord this returns "2500".
                return ((int)(DateTime.Now - recordStart).TotalMilliseconds).ToString();
            }
            return recordMilliseconds.ToString();
        }
    }

    private AndroidJavaObject Activity
    {
        get
        {
            // Every access builds a fresh AndroidJavaClass and reads currentActivity, and
            // CallStatic on the result calls a static method of the activity's class.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /// <summary>
    /// 打开相册，最多选 num 张，showCamera 时相册里可以拍照
    /// </summary>
    public void OpenAlbum(int num, bool showCamera)
    {
        // Both arguments are sent as text; for example, 1 and true arrive as "1" and "True".
        Activity.CallStatic("OpenAlbum", num.ToString(), showCamera.ToString());
    }

    /// <summary>
    /// 打开相机拍照
    /// </summary>
    public void ShowPhoto()
    {
        Activity.CallStatic("OpenCamera");
    }

    /// <summary>
    /// 安卓端的回调：读入第一张照片，记下路径，回到识别图预览页
    /// </summary>
    public void PhotoPicked(string names)
    {
        // Only the first name is used. For example, "a.jpg;b.jpg" loads persistentDataPath/a.jpg,
        // while an empty string points at the folder itself, so the load fails and is logged.
        string name = names.Split(';')[0];
        string path = Path.IsPathRooted(name) ? name : Application.persistentDataPath + "/" + name;
        StartCoroutine(LoadPhoto(path));
    }

    IEnumerator LoadPhoto(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;
        // After a read error the coroutine stops, leaving ts1 and the saved URL unchanged and the
        // current panel open.
        if (!string.IsNullOrEmpty(www.error))
        {
            Util.LogError("照片读取失败：" + path);
            yield break;
        }
        ts1 = www.texture;
        PlayerPrefs.SetString(PlayerPrefsEnum.MyShowPhotoUrl.ToString(), "file://" + path);
        PlayerPrefs.Save();
        // ts1 and the PlayerPrefs entry are written before the push, so both are already set when
        // the next context is pushed.
        ContextManager.Instance.Push(MyShowStep1_2PanelContext.Instance);
    }

    /// <summary>
    /// 开始录音，安卓端写入 persistentDataPath/fileName.amr
    /// </summary>
    public void StartRecord(string fileName)
    {
        isRecording = true;
        recordStart = DateTime.Now;
        Activity.CallStatic("StartRecord", fileName);
    }

    public void StopRecord()
    {
        // A StopRecord with no running recording keeps the previous length and still calls the
        // Android side.
        if (isRecording)
        {
            recordMilliseconds = (int)(DateTime.Now - recordStart).TotalMilliseconds;
            isRecording = false;
        }
        Activity.CallStatic("StopRecord");
    }

    public void PlayRecord(string fileName)
    {
        Activity.CallStatic("PlayRecord", fileName);
    }

    public void StopPlayRecord()
    {
        Activity.CallStatic("StopPlayRecord");
    }

    /// <summary>
    /// 把缓存的图片存进手机相册；paths 为逗号分隔、DataPath 下不带扩展名的路径
    /// </summary>
    public void SaveJpg(string paths)
    {
        Activity.CallStatic("SaveJpg", Util.DataPath, paths);
    }

    /// <summary>
    /// 截屏，存为 persistentDataPath/name.png 并加入相册
    /// </summary>
    public IEnumerator SavePngToSD(string name)
    {
        // This method is an iterator, so it only runs when started as a coroutine. It waits for
        // the end of the frame because ReadPixels needs the finished frame buffer.
        yield return new WaitForEndOfFrame();
        // The whole screen is captured in RGB24, so no alpha channel is saved.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        string path = Application.persistentDataPath + "/" + name + ".png";
        File.WriteAllBytes(path, texture.EncodeToPNG());
        Activity.CallStatic("SavePngToSD", path);
    }
}
