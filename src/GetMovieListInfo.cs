/*
 * Fetches one page of the movie list over HTTP and flattens it into three parallel lists: image
 * URL, name and resource id. GetMovieList sends the request through NetworkManagerInstance. On
 * success, the callback passes the "data" array to AnalyzeData, which clears and refills the lists
 * so that index i in each list describes the same movie. The lists change only after the response
 * arrives, and a failed request or a non-success code leaves them untouched.
 */
using System.Collections.Generic;
using LitJson;
using BestHTTP;
using Assets.SelfCreated.Scripts.Framework.Core;
using MiniWeChat;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
public class GetMovieListInfo : UnitySingleton<GetMovieListInfo>
{
    public List<string> MovieImageUrlList = new List<string>();
    public List<string> MovieNameList = new List<string>();
    public List<string> MovieResourceIdList = new List<string>();
    /// <summary>
    /// 获取推荐电影列表
    /// </summary>
    /// <param name="page">页码</param>
    /// <param name="count">每页数量</param>
    public void GetMovieList(int page, int count = 5)
    {
        
        NetworkManagerInstance.SendGetMovieListRequest(page, count, (obj) =>
        {
            HTTPResponse response = (HTTPResponse)obj.Body;
            ("@@@@@@@@@@@@@@" + response.DataAsText).Log();
            //访问网络返回的状态码


            JsonData JsonObject = JsonMapper.ToObject(response.DataAsText);
            string statusCode = JsonObject["code"].ToString();

            //访问网络返回信息
            string statusMessage = JsonObject["msg"].ToString();

            //总页数

            string pageCount = JsonObject["pagecount"].ToString();
            //电影信息的json对象包含多个电影信息的数组)
            object objects = JsonObject["data"];
            // Only the exact string "000000" counts as success. Any other code logs the server's
            // msg as an error and keeps the previous lists.
            switch (statusCode)
            {

                case "000000": //成功从网络获取影视列表
                    AnalyzeData(objects);


                    statusMessage.Log();





                    break;

                default:

                    statusMessage.LogError();
                    break;


            }

        }, (obj) =>
        {
            "影视列表获取失败".LogError();
        });



    }

   
    //解析电影列表JSON包

   private  void AnalyzeData(object resData)
    {
         
            
        resData.Log();
        JsonMapper.ToJson(resData).Log();
       
        // Serialising the data object and parsing it back gives a JsonData that can be indexed by
        // position. If the array is empty, the lists end up cleared and empty.
        JsonData res = JsonMapper.ToObject(JsonMapper.ToJson(resData));
        res.Count.Log();
        // Clearing all three lists together before the loop keeps them the same length and aligned
        // by index.
        MovieImageUrlList.Clear();
        MovieNameList.Clear();
        MovieResourceIdList.Clear();
        for (int i = 0; i < res.Count; i++)
        {
            ("bndt to json"+JsonMapper.ToJson(res[i])).Log();
            JsonData movieobject = JsonMapper.ToObject(JsonMapper.ToJson(res[i]));

           string id = movieobject["id"].ToString();
            string moviename = movieobject["moviename"].ToString();
            string movieimage = movieobject["movieimg"].ToString();
            //资源编号
            string movieid = movieobject["movieid"].ToString();
       
            MovieImageUrlList.Add(movieimage);
            MovieNameList.Add(moviename);
            MovieResourceIdList.Add(movieid);

        }

     
  

    }
   
}
