/*
 * Wraps an HTTP client library in a Unity component. Each API method builds a string dictionary of
 * fields and passes it, with optional success and error callbacks, to SendGetType or SendPostType.
 * Those hand the request to NetworkBase and turn the request's final state into one of two Message
 * objects. Other members write byte arrays to disk, creating the folder first. SaveImage and
 * SaveBookImage also record the file as a ResourceTable row through SqlManagerInstance, with a
 * per-module cap. Large map-package downloads go to a LargeFileDownloadView component on the same
 * GameObject, and ContinueDownload and PauseDownload then drive every such component together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.SelfCreated.Scripts.ConstDefine;
using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Network;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using UnityEngine;

public class NetworkManager : Manager
{
    private void Awake()
    {
        // HTTPManager settings are static, so this limit covers every request in the process, not
        // just this component's. At most four connections to one host are open at a time, and
        // later requests to that host wait in the library's queue.
        HTTPManager.MaxConnectionPerServer = 4;
        // A request that runs longer than 60 seconds ends in the TimedOut state, which every
        // wrapper below sends to its error callback.
        HTTPManager.RequestTimeout = System.TimeSpan.FromSeconds(60);
    }

    /// <summary>
    /// 上传文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="datas"></param>
    /// <param name="saveName"></param>
    /// <param name="progressDelegate"></param>
    public void UploadFile(string url, byte[] datas, string saveName, Action<IMessage> progressDelegate)
    {
        // This overload adds no state handling. The delegate goes to NetworkBase unchanged, so
        // whatever it receives comes from there and not from the switch used by the other
        // overload.
        NetworkBase.UploadFile(url, datas, saveName, progressDelegate);
    }

    /// <summary>
    /// 上传文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="fileName"></param>
    /// <param name="datas"></param>
    /// <param name="onUploadProgress"></param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    /// <returns></returns>
    public HTTPRequest UploadFile(string url, string fileName, byte[] datas, OnUploadProgressDelegate onUploadProgress, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        // The lambda is the completion handler. onUploadProgress goes through untouched and can
        // fire many times before the lambda runs once.
        return NetworkBase.UploadFile(url, fileName, datas, onUploadProgress, (request, response) =>
        {
            // Only the request state is checked, never response.StatusCode. In this library,
            // Finished means a response came back, so a reply with status 404 or 500 still reaches
            // the success callback with that response.
            switch (request.State)
            {
                case HTTPRequestStates.Initial:
                case HTTPRequestStates.Queued:
                case HTTPRequestStates.Processing:
                case HTTPRequestStates.Error:
                case HTTPRequestStates.Aborted:
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                    // Both callbacks are optional. When the matching one is null, the outcome is
                    // dropped and the caller gets no signal.
                    if (errorCallBack != null)
                    {
                        // The error message carries a fixed text and the "NetworkError" tag but
                        // not request.Exception or the response, so the handler cannot tell a
                        // timeout from an abort.
                        errorCallBack(new Message("UpdateMessage", "网络错误！", "NetworkError"));
                    }
                    break;
                case HTTPRequestStates.Finished:
                    if (sucessCallBack != null)
                    {
                        // The success payload is the raw HTTPResponse object, and handlers must
                        // cast it and read its data themselves. The "NetworkSuccess" tag tells it
                        // apart from the error message.
                        sucessCallBack(new Message("UpdateMessage", response, "NetworkSuccess"));
                    }
                    break;
            }
        });
    }


    /// <summary>
    /// 发送获取请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="paramsDic"></param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    /// <returns></returns>
    public HTTPRequest SendGetType(string url, Dictionary<string, string> paramsDic, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        // Same state-to-callback mapping as UploadFile above. paramsDic may be null, as
        // SendGetActivityList and SendGetBannerRequest pass it, and building the query from it is
        // left to NetworkBase.
        return NetworkBase.SendGetType(url, paramsDic, (request, response) =>
        {
            switch (request.State)
            {
                case HTTPRequestStates.Initial:
                case HTTPRequestStates.Queued:
                case HTTPRequestStates.Processing:
                case HTTPRequestStates.Error:
                case HTTPRequestStates.Aborted:
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                    if (errorCallBack != null)
                    {
                        // Same fixed error message as the other wrappers, so a handler can be
                        // shared between GET, POST and upload calls.
                        errorCallBack(new Message("UpdateMessage", "网络错误！", "NetworkError"));
                    }
                    break;
                case HTTPRequestStates.Finished:
                    if (sucessCallBack != null)
                    {
                        sucessCallBack(new Message("UpdateMessage", response, "NetworkSuccess"));
                    }
                    break;
            }
        });
    }

    /// <summary>
    /// 保存图片
    /// </summary>
    /// <param name="path"></param>
    /// <param name="table"></param>
    /// <param name="data"></param>
    public void SaveImage(string path, ResourceTable table, byte[] data)
    {
        // Here path is the full file path, unlike the other Save methods, which take a folder and
        // a file name. The folder comes from Path.GetDirectoryName, so path must contain a
        // directory part for CreateDirectory to get a usable name.
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        // The file is written before any database check. Its bytes overwrite any existing file
        // even when the row already exists and the method returns early below.
        File.WriteAllBytes(path, data);
        // A live row matching classify, module, type, network URL and local URL means this exact
        // resource is already recorded. The same result is used in both branches below.
        List<ResourceTable> tables = SqlManagerInstance.GetTableInfos(new ResourceTable
        {
            IsDelete = "0",
            ResourceClassifyId = table.ResourceClassifyId,
            ResourceModleId = table.ResourceModleId,
            ResourceTypeId = table.ResourceTypeId,
            ResourceNetworkUrl = table.ResourceNetworkUrl,
            ResourceLocationUrl = table.ResourceLocationUrl
        });
        // The four recommendation modules share a cap of two rows, and every other module uses a
        // cap of six. The comparison is on strings built with Util.Int(...).ToString(), so
        // ResourceModleId must hold the plain decimal number of the enum value.
        if (table.ResourceModleId == Util.Int(ResourceModleEnum.图书推荐).ToString() || table.ResourceModleId == Util.Int(ResourceModleEnum.影视推荐).ToString() || table.ResourceModleId == Util.Int(ResourceModleEnum.展示推荐).ToString() || table.ResourceModleId == Util.Int(ResourceModleEnum.活动推荐).ToString())
        {
            // Duplicate resource: the file was refreshed above, but no row is added, so the table
            // is unchanged.
            if (tables.Count >= 1)
            {
                return;
            }

            // This second query filters only on module and live flag. It counts every recorded
            // image of the module, whatever its type or URLs.
            List<ResourceTable> tableInfos = SqlManagerInstance.GetTableInfos(new ResourceTable
            {
                ResourceModleId = table.ResourceModleId,
                IsDelete = "0",
            });
            // When the module already holds two or more rows, all of them are deleted, not just
            // the oldest. For example, with rows A and B, saving C leaves only C. With only A,
            // saving C leaves A and C. So the module never holds more than two rows after an
            // insert.
            if (tableInfos.Count >= 2)
            {
                for (int i = 0; i < tableInfos.Count; i++)
                {
                    // Only the table rows are removed. The image files those rows point to stay on
                    // disk.
                    SqlManagerInstance.Delete(tableInfos[i]);
                }
            }

            // The caller's object is inserted as given. IsDelete is not forced to "0" here, so a
            // row passed with another value will not be found by the queries above.
            SqlManagerInstance.Insert(table);
        }
        else
        {
            if (tables.Count >= 1)
            {
                return;
            }

            // Same module-wide count as in the recommendation branch, used against the larger cap.
            List<ResourceTable> tableInfos = SqlManagerInstance.GetTableInfos(new ResourceTable
            {
                ResourceModleId = table.ResourceModleId,
                IsDelete = "0",
            });
            // The cap is six. With five rows, a new save makes six. The next new save deletes all
            // six and inserts one, so the count runs 1 to 6 and then starts again at 1.
            if (tableInfos.Count >= 6)
            {
                for (int i = 0; i < tableInfos.Count; i++)
                {
                    SqlManagerInstance.Delete(tableInfos[i]);
                }
            }

            // Reached only when no matching live row existed. Any reset has already happened
            // above.
            SqlManagerInstance.Insert(table);
        }
    }


    /// <summary>
    /// 保存图片
    /// </summary>
    /// <param name="path"></param>
    /// <param name="table"></param>
    /// <param name="data"></param>
    public void SaveBookImage(string path, ResourceTable table, string fileName, byte[] data)
    {
        // Here path is a folder, and the file name is joined to it below.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // Writes before the duplicate check, so the file is always replaced even if no row is
        // added.
        File.WriteAllBytes(Path.Combine(path, fileName), data);
        // Unlike SaveImage, this check leaves out both URLs. Any live row with the same classify,
        // module and type blocks the insert, even when it points to a different image.
        List<ResourceTable> tables = SqlManagerInstance.GetTableInfos(new ResourceTable
        {
            IsDelete = "0",
            ResourceClassifyId = table.ResourceClassifyId,
            ResourceModleId = table.ResourceModleId,
            ResourceTypeId = table.ResourceTypeId
        });
        // No cap or cleanup here. At most one row per classify, module and type combination is
        // ever added by this method.
        if (tables.Count >= 1)
        {
            return;
        }

        // The insert happens only when no such row exists. The table object is stored as passed.
        SqlManagerInstance.Insert(table);
    }

    /// <summary>
    /// 保存图片
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileName"></param>
    /// <param name="data"></param>
    public void SaveBookListImage(string path, string fileName, byte[] data)
    {
        // This method writes the file only and never touches the database. A file with the same
        // name in the folder is overwritten.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        File.WriteAllBytes(Path.Combine(path, fileName), data);
    }

    /// <summary>
    /// 保存图片
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileName"></param>
    /// <param name="data"></param>
    public void SaveMovieImage(string path, string fileName, byte[] data)
    {
        // Same as SaveBookListImage: create the folder if needed, then overwrite the named file,
        // with no table record.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        File.WriteAllBytes(Path.Combine(path, fileName), data);
    }

    /// <summary>
    /// 下载并保存文件
    /// </summary>
    /// <param name="Url"></param>
    /// <param name="savePath"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public IEnumerator WwwDownloadSave(string Url, string savePath, string fileName)
    {
        // This is a coroutine, so it must be run with StartCoroutine on a MonoBehaviour. Calling
        // it directly only creates the enumerator and downloads nothing.
        WWW res = new WWW(Url);
        // Yielding a WWW suspends the coroutine until the download is complete or has failed.
        yield return res;
        // On any error the coroutine ends quietly. No file is written and the caller gets no
        // callback or return value to find out.
        if (!string.IsNullOrEmpty(res.error))
        {
            yield break;
        }

        // An empty response body passes the error check and produces a zero-length file.
        byte[] dataBytes = res.bytes;
        if (!Directory.Exists(savePath))
        {
            Directory.CreateDirectory(savePath);
        }

        // The target file is overwritten if it already exists. A write failure throws inside the
        // coroutine and stops it there.
        File.WriteAllBytes(Path.Combine(savePath, fileName), dataBytes);
    }

    /// <summary>
    /// 保存文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="fileName"></param>
    /// <param name="data"></param>
    public void SaveResource(string path, string fileName, byte[] data)
    {
        // General form of the save helpers: make sure the folder exists, then replace the named
        // file in one write, with no database step.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        File.WriteAllBytes(Path.Combine(path, fileName), data);
    }

    /// <summary>
    /// 发送上传请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="paramsDic"></param>
    /// <param name="fileModels"></param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    /// <returns></returns>
    public HTTPRequest SendPostType(string url, Dictionary<string, string> paramsDic, FileModel[] fileModels, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        // Same state mapping as SendGetType. Every wrapper in this class passes null for
        // fileModels, so only form fields are sent from here.
        return NetworkBase.SendPostType(url, paramsDic, fileModels, (request, response) =>
        {
            switch (request.State)
            {
                case HTTPRequestStates.Initial:
                case HTTPRequestStates.Queued:
                case HTTPRequestStates.Processing:
                case HTTPRequestStates.Error:
                case HTTPRequestStates.Aborted:
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                    if (errorCallBack != null)
                    {
                        errorCallBack(new Message("UpdateMessage", "网络错误！", "NetworkError"));
                    }
                    break;
                case HTTPRequestStates.Finished:
                    if (sucessCallBack != null)
                    {
                        sucessCallBack(new Message("UpdateMessage", response, "NetworkSuccess"));
                    }
                    break;
            }
        });
    }

    /// <summary>
    /// Builds the four content fields and posts them. The HTTPRequest returned by SendPostType is
    /// thrown away, here and in every wrapper below, so callers cannot abort or inspect the
    /// request.
    /// </summary>
    public void UpLoadMyShowContent(string ContentId, string UserId, string ContentType, string ContentUrl, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        // Dictionary.Add throws on a repeated key. Each wrapper adds distinct literal keys, so
        // this cannot happen as written, but adding a field twice would.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("contentid", ContentId);
        dic.Add("userid", UserId);
        dic.Add("contenttype", ContentType);
        dic.Add("contenturl", ContentUrl);
        // These calls go through NetworkManagerInstance rather than this. Results still arrive
        // only through the two callbacks passed in.
        NetworkManagerInstance.SendPostType(ServerAPI.MYSHOW_CREAT_CONTENT, dic, null, sucessCallBack, errorCallBack);
    }

    #region 注册

    public void SendSignCodeRequest(string phoneNumber, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("phone", phoneNumber);
        // The only field is "phone". The code check below uses the same key name, while
        // registration puts the number under "userid".
        NetworkManagerInstance.SendPostType(ServerAPI.GET_CODE, dic, null, sucessCallBack, errorCallBack);
    }

    /// <summary>
    /// 上传领取信息
    /// </summary>
    /// <param name="UserId">用户id</param>
    /// <param name="ActivityId">活动id</param>
    /// <param name="UserName">姓名</param>
    /// <param name="UserPhone">电话</param>
    /// <param name="UserAddress">地址</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void UploadLingJiangXinXi(string UserId, string ActivityId, string UserName, string UserPhone, string UserAddress, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        // Field order does not matter because the fields go in a dictionary. Note the key spelling
        // "useraddrs" for the address.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", UserId);
        dic.Add("useraddrs", UserAddress);
        dic.Add("activityid", ActivityId);
        dic.Add("username", UserName);
        dic.Add("userphone", UserPhone);

        NetworkManagerInstance.SendPostType(ServerAPI.ACTIVITY_UPLOAD_PRIZE_INFO, dic, null, sucessCallBack, errorCallBack);
    }

    /// <summary>
    /// 手机号注册
    /// </summary>
    /// <param name="phoneNumber">手机号</param>
    /// <param name="password">密码</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendPhoneSignRequest(string phoneNumber, string password, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The phone number is sent as "userid", not "phone". "type" "1" marks the password-based
        // sign-up, which is the only registration variant here with a password field.
        dic.Add("userid", phoneNumber);
        dic.Add("password", password);
        dic.Add("type", "1");
        NetworkManagerInstance.SendPostType(ServerAPI.USER_SIGN, dic, null, sucessCallBack, errorCallBack);
    }


    /// <summary>
    /// 手机号修改密码
    /// </summary>
    /// <param name="phoneNumber">手机号</param>
    /// <param name="newPassword">密码</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendPhoneChangePasswordRequest(string phoneNumber, string newPassword, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Password change identifies the user by "userphone", a third key name for the phone
        // number besides "phone" and "userid".
        dic.Add("userphone", phoneNumber);
        dic.Add("newpassword", newPassword);
        NetworkManagerInstance.SendPostType(ServerAPI.CHANGE_PASSWORD, dic, null, sucessCallBack, errorCallBack);
    }

    /// <summary>
    /// 微信注册
    /// </summary>
    /// <param name="userID">用户id</param>
    /// <param name="userIcon">头像</param>
    /// <param name="userName">用户名</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendWeChatSignRequest(string userID, string userIcon, string userName, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userID);
        // Same USER_SIGN endpoint as phone registration but with "type" "2". It sends avatar and
        // nickname fields and no password.
        dic.Add("type", "2");
        dic.Add("userimguri", userIcon);
        dic.Add("usernike", userName);
        NetworkManagerInstance.SendPostType(ServerAPI.USER_SIGN, dic, null, sucessCallBack, errorCallBack);
    }

    /// <summary>
    /// QQ注册
    /// </summary>
    /// <param name="userID">用户id</param>
    /// <param name="userIcon">头像</param>
    /// <param name="userName">用户名</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendQQSignRequest(string userID, string userIcon, string userName, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userID);
        // Identical to the method above except that "type" is "3".
        dic.Add("type", "3");
        dic.Add("userimguri", userIcon);
        dic.Add("usernike", userName);
        NetworkManagerInstance.SendPostType(ServerAPI.USER_SIGN, dic, null, sucessCallBack, errorCallBack);
    }


    /// <summary>
    /// 第三方登陆注册
    /// </summary>
    /// <param name="userID">用户id</param>
    /// <param name="userIcon">头像</param>
    /// <param name="userName">用户名</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendThirdPartSignRequest(string userID, string platformType, string userIcon, string userName, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userID);
        // The general form of the two methods above. The caller supplies "type", so passing "2" or
        // "3" gives the same request they build.
        dic.Add("type", platformType);
        dic.Add("userimguri", userIcon);
        dic.Add("usernike", userName);
        NetworkManagerInstance.SendPostType(ServerAPI.USER_SIGN, dic, null, sucessCallBack, errorCallBack);
    }

    /// <summary>
    /// 短信验证码发送
    /// </summary>
    /// <param name="phoneNumber">手机</param>
    /// <param name="signCode">短信验证码</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendCheckPhoneSignRequest(string phoneNumber, string signCode, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("phone", phoneNumber);
        // Sends the phone under "phone" with the code under "checkcode" to CHECK_CODE, pairing
        // with SendSignCodeRequest.
        dic.Add("checkcode", signCode);
        NetworkManagerInstance.SendPostType(ServerAPI.CHECK_CODE, dic, null, sucessCallBack, errorCallBack);
    }

    #endregion

    #region 登陆

    /// <summary>
    /// 手机号登陆
    /// </summary>
    /// <param name="phoneNumber">手机号</param>
    /// <param name="password">密码</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendPhoneLoginRequest(string phoneNumber, string password, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Login uses the same type codes and "userid" key as registration. Only type "1" carries a
        // password.
        dic.Add("type", "1");
        dic.Add("userid", phoneNumber);
        dic.Add("password", password);
        NetworkManagerInstance.SendPostType(ServerAPI.USER_LOGIN, dic, null, sucessCallBack, errorCallBack);
    }

    /// <summary>
    /// 微信登陆
    /// </summary>
    /// <param name="userID">用户id</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendWeChatLoginRequest(string userID, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Type "2" login sends just the id, with no credential field.
        dic.Add("type", "2");
        dic.Add("userid", userID);
        NetworkManagerInstance.SendPostType(ServerAPI.USER_LOGIN, dic, null, sucessCallBack, errorCallBack);
    }

    /// <summary>
    ///  QQ登陆
    /// </summary>
    /// <param name="userID">用户id</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendQQLoginRequest(string userID, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Same as the type "2" login, with "type" "3".
        dic.Add("type", "3");
        dic.Add("userid", userID);
        NetworkManagerInstance.SendPostType(ServerAPI.USER_LOGIN, dic, null, sucessCallBack, errorCallBack);
    }


    /// <summary>
    /// 第三方登陆
    /// </summary>
    /// <param name="userID">用户id</param>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendThirdPartLoginRequest(string userID, string platformType, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The caller supplies the type code, so this matches the fixed-type login methods above
        // for "2" and "3".
        dic.Add("type", platformType);
        dic.Add("userid", userID);
        NetworkManagerInstance.SendPostType(ServerAPI.USER_LOGIN, dic, null, sucessCallBack, errorCallBack);
    }

    #endregion

    /// <summary>
    /// 获得活动列表
    /// </summary>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetActivityList(Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        // Passes null as the parameter dictionary, so no query fields are added.
        NetworkManagerInstance.SendGetType(ServerAPI.ACTIVITY_GET_LIST, null, sucessCallBack, errorCallBack);
    }


    /// <summary>
    /// 获得活动问题
    /// </summary>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetActivityQuestion(string ActivityId, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The activity id is sent under "activityid" here. SendGetActivityInfo below uses "id" for
        // the same value.
        dic.Add("activityid", ActivityId);
        NetworkManagerInstance.SendGetType(ServerAPI.ACTIVITY_GET_QUESTION, dic, sucessCallBack, errorCallBack);
    }

    /// <summary>
    /// 获得活动详情
    /// </summary>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetActivityInfo(string ActivityId, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Key "id", unlike the "activityid" used for questions and prize info.
        dic.Add("id", ActivityId);
        NetworkManagerInstance.SendGetType(ServerAPI.ACTIVITY_GET_INFO, dic, sucessCallBack, errorCallBack);
    }

    public void SendGetEffectList(string type, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The effect type is passed through as a string with no checks.
        dic.Add("type", type);
        NetworkManagerInstance.SendGetType(ServerAPI.MYSHOW_GET_EFFECT_LIST, dic, sucessCallBack, errorCallBack);
    }

    public void GetMyShowContentByCode(string shareCode, string userId, Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Both the share code and the user id are sent as query fields in a GET request.
        dic.Add("sharecode", shareCode);
        dic.Add("userid", userId);

        NetworkManagerInstance.SendGetType(ServerAPI.MYSHOW_GET_CONTENT_BY_CODE, dic, sucessCallBack, errorCallBack);
    }


    /// <summary>
    /// 发送获得推荐图请求
    /// </summary>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetBannerRequest(Action<IMessage> sucessCallBack = null, Action<IMessage> errorCallBack = null)
    {
        // No parameters. The banner list comes back as the raw HTTPResponse in the success
        // message.
        NetworkManagerInstance.SendGetType(ServerAPI.GET_MAIN_BANNER, null, sucessCallBack, errorCallBack);
    }

    /// <summary>
    /// 发送获得热推荐图请求 1图书，2.影视，3.展示
    /// </summary>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetHotPicsRequest(string type, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Per the summary, type is "1", "2" or "3" for books, films or shows. Other values are
        // sent without checks.
        dic.Add("type", type);
        NetworkManagerInstance.SendGetType(ServerAPI.GET_HOTPIC, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 发送获得影视列表请求
    /// </summary>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetMovieListRequest(int page, int pageSize, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The page numbers are turned into text with int.ToString before being sent. Any bounds on
        // page or pagesize are left to the server.
        dic.Add("page", page.ToString());
        dic.Add("pagesize", pageSize.ToString());
        NetworkManagerInstance.SendGetType(ServerAPI.GET_MOVIE_LIST, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 发送获得影视详情请求
    /// </summary>
    /// <param name="sucessCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetMovieInfoRequest(string movieId, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // movieId is already a string, so ToString changes nothing. A null id throws
        // NullReferenceException here before any request is made.
        dic.Add("movieid", movieId.ToString());
        NetworkManagerInstance.SendGetType(ServerAPI.GET_MOVIE_INFO, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 请求获取企业列表
    /// </summary>
    /// <param name="page"></param>
    /// <param name="pageSize"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetEnterpriseListRequest(int page, int pageSize, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Same paging fields as the movie and book lists.
        dic.Add("page", page.ToString());
        dic.Add("pagesize", pageSize.ToString());
        NetworkManagerInstance.SendGetType(ServerAPI.GET_ENTERPRISE_LIST, dic, successCallBack, errorCallBack);
    }

    public void SendGetEnterpriseInfoRequest(string EnterpriseId, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Key "companyid". As with the movie id, a null EnterpriseId throws at ToString before
        // sending.
        dic.Add("companyid", EnterpriseId.ToString());
        NetworkManagerInstance.SendGetType(ServerAPI.GET_ENTERPRISE_INFO, dic, successCallBack, errorCallBack);
    }

    public void SendGetResource(string resourceid, int resourcetype, Action<IMessage> successCallBacks = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("resourceid", resourceid);
        // resourcetype is an int here and is sent as its decimal text.
        dic.Add("resourcetype", resourcetype.ToString());
        NetworkManagerInstance.SendGetType(ServerAPI.GETRESOURCE, dic, successCallBacks, errorCallBack);
    }

    /// <summary>
    /// 请求获取图书列表
    /// </summary>
    /// <param name="page"></param>
    /// <param name="pageSize"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetBookListRequest(int page, int pageSize, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Same page and pagesize pattern as the movie and enterprise lists.
        dic.Add("page", page.ToString());
        dic.Add("pagesize", pageSize.ToString());
        NetworkManagerInstance.SendGetType(ServerAPI.GET_BOOK_LIST, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 请求获取图书详情
    /// </summary>
    /// <param name="bookId"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetBookInfoRequest(int bookId, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The book id is an int, unlike the string movie and enterprise ids, so it cannot be null.
        dic.Add("bookid", bookId.ToString());
        NetworkManagerInstance.SendGetType(ServerAPI.GET_BOOK_INFO, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 请求用户收藏
    /// </summary>
    /// <param name="userid">用户id</param>
    /// <param name="type">收藏存储类型 1图书，2影视，3企业</param>
    /// <param name="scid">收藏文件id</param>
    /// <param name="scimg">收藏文件图片</param>
    /// <param name="scname">收藏文件名称</param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendAddSCRequest(string userid, string type, string scid, string scimg, string scname, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Adding a favorite is a POST with five fields. Per the summary, type is "1", "2" or "3".
        dic.Add("type", type);
        dic.Add("userid", userid);
        dic.Add("scid", scid);
        dic.Add("scimg", scimg);
        dic.Add("scname", scname);

        NetworkManagerInstance.SendPostType(ServerAPI.ADD_SC, dic, null, successCallBack, errorCallBack);
    }


    /// <summary>
    /// 请求用户获取收藏列表
    /// </summary>
    /// <param name="userid">用户id</param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetSCRequest(string userid, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userid);
        // Reading favorites is a GET keyed only by user id.
        NetworkManagerInstance.SendGetType(ServerAPI.GET_SC, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 消息提醒
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetMessageRemind(string userid, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Only the user id is sent. The reminders come back in the success message's response.
        dic.Add("userid", userid);
        NetworkManagerInstance.SendGetType(ServerAPI.MESSAGE_GET_REMIND, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 读取单条
    /// </summary>
    /// <param name="Messageid"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendGetMessageOne(string Messageid, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The key is "Messageid" with a capital M, exactly as written.
        dic.Add("Messageid", Messageid);
        NetworkManagerInstance.SendGetType(ServerAPI.MESSAGE_GET_ONE, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 请求用户添加浏览历史
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="type">1图书，2影视，3企业</param>
    /// <param name="scimg"></param>
    /// <param name="scname"></param>
    /// <param name="scid"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendAddHistroyRequest(string userid, string type, string scimg, string scname, string scid, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The parameter order here is type, image, name, id, unlike SendAddSCRequest's type, id,
        // image, name. Each value is mapped onto a history-prefixed key.
        dic.Add("historytype", type);
        dic.Add("userid", userid);
        dic.Add("historyid", scid);
        dic.Add("historyimg", scimg);
        dic.Add("historyname", scname);

        NetworkManagerInstance.SendPostType(ServerAPI.ADD_HISTORY, dic, null, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 请求用户浏览记录
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendHistoryRequest(string userid, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userid);
        // A GET with only the user id, sent to Get_HISTORY.
        NetworkManagerInstance.SendGetType(ServerAPI.Get_HISTORY, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 清除用户浏览记录
    /// </summary>
    /// <param name="historyID"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendHistoryDeletRequest(string historyID, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("historyid", historyID);
        // Deleting a history entry is sent as a GET, not a POST, with the entry id under
        // "historyid".
        NetworkManagerInstance.SendGetType(ServerAPI.GET_HISTORY_DELET, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 提交用户反馈
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendSetUserSuggest(string userid, string Phone, string content, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userid);
        // The key "Phone" is capitalized, unlike the lowercase keys in the other wrappers.
        dic.Add("Phone", Phone);
        dic.Add("content", content);
        NetworkManagerInstance.SendPostType(ServerAPI.Set_SUGGEST, dic, null, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 用户退出登录
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendUserLogoutRequest(string userid, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userid);
        // A POST with only the user id. Nothing local is cleared here, and any local session state
        // must be reset by the caller.
        NetworkManagerInstance.SendPostType(ServerAPI.USER_LOGOUT, dic, null, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 取消收藏
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="sctype"></param>
    /// <param name="scid"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void SendCancelSCRequest(string userid, string sctype, string scid, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userid);
        dic.Add("scid", scid);
        // The same three fields as SendPostSCExist below, posted to a different endpoint.
        dic.Add("type", sctype);
        NetworkManagerInstance.SendPostType(ServerAPI.CANCEL_SC, dic, null, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 收藏是否存在
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="sctype"></param>
    /// <param name="scid"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errrorCallBack"></param>
    public void SendPostSCExist(string userid, string sctype, string scid, Action<IMessage> successCallBack = null, Action<IMessage> errrorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userid);
        dic.Add("scid", scid);
        dic.Add("type", sctype);
        // The existence check is a POST. The answer comes back only in the success message's
        // response.
        NetworkManagerInstance.SendPostType(ServerAPI.GETSCEXIST, dic, null, successCallBack, errrorCallBack);
    }

    /// <summary>
    /// 请求版本检测
    /// </summary>
    /// <param name="appversion"></param>
    /// <param name="successCallBack"></param>
    /// <param name="errrorCallBack"></param>
    public void GetCheckUpdate(string appversion, Action<IMessage> successCallBack = null, Action<IMessage> errrorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The app version string is sent as given. Comparing versions is left to the response
        // handler.
        dic.Add("appversion", appversion);
        NetworkManagerInstance.SendGetType(ServerAPI.CHECK_UPDATE, dic, successCallBack, errrorCallBack);
    }

    public void GetSearch(string Keyword, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Key "Keyword" is capitalized, and the keyword text is passed in without changes.
        dic.Add("Keyword", Keyword);
        NetworkManagerInstance.SendGetType(ServerAPI.GET_SEARCH, dic, successCallBack, errorCallBack);
    }


    /// <summary>
    /// 获得用户秀秀秀列表
    /// </summary>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void GetMyCreatList(string userId, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userId);
        // Lists content the user created, keyed by user id.
        NetworkManagerInstance.SendGetType(ServerAPI.MYCREAT_GET_LIST, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 获得用户接收的秀秀秀列表
    /// </summary>
    /// <param name="successCallBack"></param>
    /// <param name="errorCallBack"></param>
    public void GetReceuveContentList(string userId, Action<IMessage> successCallBack = null, Action<IMessage> errorCallBack = null)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userid", userId);
        // Same shape as GetMyCreatList but sent to MYINVIT_GET_LIST for received content.
        NetworkManagerInstance.SendGetType(ServerAPI.MYINVIT_GET_LIST, dic, successCallBack, errorCallBack);
    }

    /// <summary>
    /// 下载大文件
    /// </summary>
    /// <param name="fileurl"></param>
    /// <param name="fileType"></param>
    /// <param name="savePath"></param>
    public void DownloadFile(string fileurl, FileType fileType, string savePath)
    {
        // Only MapPackage is handled, and any other FileType is ignored without notice. A call
        // made while a LargeFileDownloadView is already attached is also ignored, even for a
        // different URL. So DownloadFile never runs two large downloads at once.
        if (fileType == FileType.MapPackage && this.gameObject.GetComponent<LargeFileDownloadView>() == null)
        {
            // The download state lives in this added component, so it lasts as long as the
            // GameObject does.
            LargeFileDownloadView largeFileDownloadView = this.gameObject.AddComponent<LargeFileDownloadView>();
            // StartDown begins the download right after the component is added.
            largeFileDownloadView.StartDown(fileurl, savePath);
        }
    }

    /// <summary>
    /// 恢复
    /// </summary>
    public void ContinueDownload()
    {
        // Collects every attached download component. When they are added only by DownloadFile,
        // that is at most one.
        LargeFileDownloadView[] downloadViews = this.gameObject.GetComponents<LargeFileDownloadView>();

        for (int i = 0; i < downloadViews.Length; i++)
        {
            // An empty array makes this a no-op, so calling resume with no download running is
            // harmless.
            downloadViews[i].ContinueDown();
        }
    }


    /// <summary>
    /// 暂停下载
    /// </summary>
    public void PauseDownload()
    {
        // Same lookup as ContinueDownload. With no component attached, nothing happens.
        LargeFileDownloadView[] downloadViews = this.gameObject.GetComponents<LargeFileDownloadView>();

        for (int i = 0; i < downloadViews.Length; i++)
        {
            // Pauses each attached download. ContinueDownload resumes the same components.
            downloadViews[i].PauseDown();
        }
    }
}
