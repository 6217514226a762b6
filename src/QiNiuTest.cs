/*
 * Uploads a local video file through the Qiniu SDK as soon as the component starts, and keeps the
 * upload's success flag. The upload policy names a callback address on the app server that
 * receives the file name and size.
 */
using System;
using UnityEngine;
using Assets.SelfCreated.Scripts.Utility;
using Qiniu.IO;
using Qiniu.RS;
using Qiniu.Conf;




public class QiNiuTest : MonoBehaviour
{
    string uploadResult = string.Empty;

    // Use this for initialization
    void Start()
    {

        UploadFile(Util.DataPath + "A2.mp4");
    }

    public void InitializeQiNiu()
    {
    }

    /// <summary>
    /// 上传文件
    /// </summary>
    /// <param name="filePath">文件路径</param>
    public void UploadFile(string filePath)
    {
        Qiniu.Conf.Config.ACCESS_KEY = "YOUR_ACCESS_KEY";
        Qiniu.Conf.Config.SECRET_KEY = "YOUR_SECRET_KEY";
        IOClient target = new IOClient();
        PutExtra extra = new PutExtra();
        /// <summary>
        /// 空间名
        /// </summary>
        string bucket = "YOUR_BUCKET";
        /// <summary>
        /// 文件名
        /// </summary>
        string key = "yourdefinekey";
        PutPolicy put = new PutPolicy(bucket, 3600);
        put.CallBackUrl = ServerAPI.WebUrl + "/api/app/UsersContent/AddMyContent";
        put.CallBackBody = "filename=" + key + "&filesize=$(fsize)&eat=A2";
        // The token is signed from the policy, so the bucket, expiry and callback settings must be
        // set before this call.
        string upToken = put.Token(null);
        target.PutFinished += new EventHandler<Qiniu.IO.PutRet>(target_PutFinished);
        PutRet ret = target.PutFile(upToken, key, filePath, extra);
    }

    void target_PutFinished(object sender, Qiniu.IO.PutRet e)
    {
        // Holds True or False for the finished upload.
        uploadResult = e.OK.ToString();
    }

    // Update is called once per frame 
    void Update()
    {

    }
}
