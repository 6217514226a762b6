/*
 * Requests resource records from the network and reshapes each reply according to its resource
 * type before passing it to the caller's callback. GetResourceInfo chooses a branch for each type,
 * and every branch goes through SendGetResource. SendGetResource parses the HTTP response JSON,
 * checks its code field, and forwards only the data payload. Alpha image replies also insert one
 * ResourceTable row per item and become a list of url/name dictionaries. Asset bundle replies
 * become a list of URLs, and the other known types pass the payload through unchanged.
 * GetMovieImage is a separate coroutine that loads a file into a UI Image's sprite.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.SelfCreated.Scripts.Framework.Core;
using LitJson;
using System;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using UnityEngine.Networking;
using Assets.SelfCreated.Scripts.Utility;
using UnityEngine.UI;
using UnityEngine;
using System.IO;



/// <summary>
/// 顯示網絡資源的
/// </summary>
public class GetNeteorkResourceInfo : MiniWeChat.UnitySingleton<GetNeteorkResourceInfo>
{


    string resourceid = "858ea900-12a8-445d-9414-97588b3c94c3";
    static Dictionary<string, int> TypeDict;
    static Dictionary<string, int> ResourceidTypeDict;
    static Action<IMessage> SendTypeAction;



    /// <summary>
    /// 透明的圖片信息
    /// </summary>
    List<Dictionary<string, string>> AlphaImageInfoList = new List<Dictionary<string, string>>();
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init()
    {
        base.Init();
       


    }





    /// <summary>
    /// 拿到資源
    /// </summary>
    /// <param name="resourceid">需要的資源ID</param>
    /// <param name="CallbackAction">數據回掉</param>
    public void GetResourceInfo(string resourceid, ResourceType resourcetype, Action<object> CallbackAction = null)
    {
        // Without a callback the reply is still handled, and nothing is called back.
        if (CallbackAction == null)
        {
            CallbackAction = delegate { };
        }


        // Image, video, MP3 and XML types forward the payload untouched. Alpha images and asset
        // bundles are reshaped first. Any other value falls to the default branch, which sends no
        // request.
        switch (resourcetype)
        {
            case ResourceType.IMAGE:
            case ResourceType.SHORT_IMAGE:
            case ResourceType.VERTICAL_IMAGE:
            case ResourceType.PART_IMAGE:
            case ResourceType.VIDEO:
            case ResourceType.ALPHA_VIDEO:

                // The enum's numeric value is what the request sends as the resource type.
                SendGetResource(resourceid, (int)resourcetype, resData =>
                {
                    CallbackAction(resData);


                });


                break;
            case ResourceType.ALPHA_IMAGE:

                SendGetResource(resourceid, (int)ResourceType.ALPHA_IMAGE, resData =>
                {
                    // Serialising the object and parsing it again turns the callback argument back
                    // into a JsonData. It is read by index, so data must be an array of objects
                    // with id, resourceid, resourceurl and resourcename keys.
                    JsonData jsonObject = JsonMapper.ToObject(JsonMapper.ToJson(resData));
                    AlphaImageInfoList = new List<Dictionary<string, string>>();
                    for (int i = 0; i < jsonObject.Count; i++)
                    {




                        Dictionary<string, string> imageInfo = new Dictionary<string, string>();


                        var id = jsonObject[i]["id"].ToString();
                        var imageResourceId = jsonObject[i]["resourceid"].ToString();
                        var resourceurl = jsonObject[i]["resourceurl"].ToString();
                        var resourcename = jsonObject[i]["resourcename"].ToString();


                        // Every alpha image is stored with the png type id, whatever its actual
                        // file is.
                        SqlManagerInstance.Insert(new ResourceTable { Id = id, ResourceNetworkUrl = resourceurl, ResourceTypeId = ((int)ResourceTypeEnum.png).ToString(), ResourceId = imageResourceId });


                        imageInfo["Url"] = resourceurl;
                        imageInfo["Name"] = resourcename;

                        // AlphaImageInfoList starts anew with each reply, so the callback gets only
                        // this request's images.
                        AlphaImageInfoList.Add(imageInfo);

                    }

                    CallbackAction(AlphaImageInfoList);
                });


                break;

            case ResourceType.ASSETBUNDLE:


                SendGetResource(resourceid, (int)resourcetype, resData =>
                {
                    // Only the resourceurl key of each array element is read. For example, two
                    // elements produce a two-item URL list in array order.
                    JsonData jsonObject = JsonMapper.ToObject(JsonMapper.ToJson(resData));
                    List<string> bundleUrls = new List<string>();
                    for (int i = 0; i < jsonObject.Count; i++)
                    {
                        var resourceUrl = jsonObject[i]["resourceurl"];
                        bundleUrls.Add(resourceUrl.ToString());
                    }
                    CallbackAction(bundleUrls);

                });
                break;

            case ResourceType.MP3:
            case ResourceType.DAT_XML:
            case ResourceType.ConfigXML:



                SendGetResource(resourceid, (int)resourcetype, resData =>
                {

                    CallbackAction(resData);
                    
                });

                break;
            default:
                // For an unsupported type nothing is sent, so CallbackAction is never invoked.
                Util.LogError(resourceid + "<>木有这个<>" + resourcetype.ToString());

                break;
        }



    }


    /// <summary>
    /// 发送获得资源请求
    /// </summary>
    void SendGetResource(string resourceid, int resourcetype, Action<object> CallbackAction)
    {
        NetworkManagerInstance.SendGetResource(resourceid, resourcetype, message =>
        {
            var http = (BestHTTP.HTTPResponse)message.Body;
            // The response body text must be JSON with code, msg and data members.
            var json = JsonMapper.ToObject(http.DataAsText);


            var code = json["code"].ToString();
            var msg = json["msg"].ToString();
            var data = json["data"];
            switch (code)
            {
                // Only the code "000000" can reach the callback. Any other code logs msg and drops
                // the reply.
                case "000000":
                    // A successful reply whose data is null or empty is only logged. The caller's
                    // callback is not called.
                    if (data == null || data.ToString() == string.Empty)
                    {
                        Util.Log("Data == NUll");
                        return;
                    }
                    else
                    {

                        CallbackAction(data);
                        return;
                    }


                default:
                    Util.Log(msg);
                    return;


            }
        }, message =>
        {
            // Transport-level failures are logged here, and the caller is never called back.
            Util.Log(message);
        });

    }


    /// <summary>
    /// This must be started with StartCoroutine. filePath is appended to Util.GetRelativePath(),
    /// and the sprite covers the whole texture with its pivot at the centre (0.5, 0.5).
    /// </summary>
    public IEnumerator GetMovieImage(string filePath, Image image) { 
        WWW www = new WWW(Util.GetRelativePath() +filePath );
        yield return www;
        Texture2D texture = www.texture;
        image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }




    // Use this for initialization
    void Start()
    {







    }

    // Update is called once per frame
    void Update()
    {




    }

















}
