using Assets.SelfCreated.Scripts.Framework.Core;
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;
using BestHTTP;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Assets.SelfCreated.Scripts.Network
{
    public class NetworkBase
    {
        /// <summary>
        /// Holds only the most recently started upload thread, because each UploadFile call
        /// overwrites it.
        /// </summary>
        static Thread uploadFileThread = null;
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="address">服务器地址</param>
        /// <param name="saveName">文件名称</param>
        public static void UploadFile(string address, byte[] datas, string saveName,Action<IMessage> progressDelegate)
        {
            // Each call starts its own thread, so several uploads can run at once. The model
            // object carries every input to that thread.
            uploadFileThread = new Thread(UploadFileThread);
            uploadFileThread.IsBackground = true;
            uploadFileThread.Start(new UploadFileModel()
            {
                Address = address,
                Datas = datas,
                SaveName = saveName,
                IsTimeOut = false,
                ProgressDelegate = progressDelegate
            });
        }

        /// <summary>
        /// The body is the part header, then the raw bytes, then the closing boundary. Write
        /// buffering is off, so ContentLength must equal the exact sum of the three.
        /// </summary>
        static void UploadFileThread(object obj)
        {
            UploadFileModel model = (UploadFileModel)obj;
            Stream fileStream = new MemoryStream(model.Datas);
            // The boundary is ten dashes plus the current tick count in hexadecimal, so calls made
            // at different ticks get different boundaries.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
            // Closing delimiter is CRLF, "--", boundary, "--", CRLF. The leading CRLF ends the
            // file part.
            byte[] endBytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            StringBuilder sbHeader = new StringBuilder();
            //添加头
            sbHeader.Append("--");
            sbHeader.Append(boundary);
            sbHeader.Append("\r\n");
            // The part is named "file" and carries SaveName as its filename. The header is encoded
            // as UTF-8 at 61, so a non-ASCII SaveName keeps its characters.
            sbHeader.Append("Content-Disposition: form-data; name=\"");
            sbHeader.Append("file");
            sbHeader.Append("\"; filename=\"");
            sbHeader.Append(model.SaveName);
            sbHeader.Append("\"");
            sbHeader.Append("\r\n");
            sbHeader.Append("Content-Type: ");
            sbHeader.Append("application/octet-stream");
            sbHeader.Append("\r\n");
            // This blank line ends the part headers, and the file bytes follow directly.
            sbHeader.Append("\r\n");

            string header = sbHeader.ToString();
            byte[] headerbytes = Encoding.UTF8.GetBytes(header);

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(new Uri(model.Address));
            request.Method = "POST";
            // With buffering off, bytes go out as they are written, which is why ContentLength is
            // set before GetRequestStream.
            request.AllowWriteStreamBuffering = false;
            // Timeout is in milliseconds, so this is one hour.
            request.Timeout = 3600000;
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            // Example: a 10,000-byte file with a 150-byte header and 50 end bytes gives 10,200.
            long length = fileStream.Length + headerbytes.Length + endBytes.Length;
            long fileLength = fileStream.Length;

            request.ContentLength = length;

            try
            {
                int buffeSize = 1024;
                byte[] buffer = new byte[buffeSize];
                long size = 0;
                // The first chunk is read before the request stream opens. Empty Datas reads 0,
                // skips the loop, and sends only the header and end bytes.
                int readLength = fileStream.Read(buffer, 0, buffeSize);
                System.IO.Stream postStream = request.GetRequestStream();

                DateTime dateStart = DateTime.Now;
                postStream.Write(headerbytes, 0, headerbytes.Length);
                while (readLength > 0)
                {
                    if (!model.IsTimeOut)
                    {
                        postStream.Write(buffer, 0, readLength);
                        size += readLength;
                        TimeSpan ts = DateTime.Now - dateStart;
                        double TotalSeconds = ts.TotalSeconds; //获取已经耗费的时间的总秒数

                        // Percent divides by the full length, header and end included. After the
                        // last chunk of the example it shows 10,000/10,200 = 98.04%. size/1024 is
                        // whole-number long division before it is divided by the elapsed seconds.
                        string speed = "已经上传：" + (size * 100.0 / length).ToString("F2") + "% " + (size / 1048576.0).ToString("F2") + "M/" + (fileLength / 1048576.0).ToString("F2") + "M" +"平均速度：" + (size / 1024 / TotalSeconds).ToString("0.00") + "KB/秒";
                        // The callback runs on this worker thread once per chunk, so a 10,000-byte
                        // file gives 10 progress calls.
                        model.ProgressDelegate(new Message("UpdateMessage", speed));
                        readLength = fileStream.Read(buffer, 0, buffeSize);
                    }
                    else
                    {
                        fileStream.Close();
                        Thread.CurrentThread.Abort();
                    }
                }

                postStream.Write(endBytes, 0, endBytes.Length);
                postStream.Close();
                // The response is requested only after the request stream is closed, and only its
                // first line is passed on.
                WebResponse response = request.GetResponse();
                System.IO.Stream outputStream = response.GetResponseStream();
                StreamReader sr = new StreamReader(outputStream);
                string result = sr.ReadLine();
                model.ProgressDelegate(new Message("UpdateMessage", result));
                outputStream.Close();
                sr.Close();
            }
            catch (Exception ex)
            {
                // Any exception, including one from GetResponse, goes to the same "UpdateMessage"
                // callback as message plus stack trace.
                model.ProgressDelegate(new Message("UpdateMessage", ex.Message + ex.StackTrace));
                model.IsTimeOut = true;
            }
            finally
            {
                // Runs after success or failure. It closes the source stream and aborts this
                // upload's own thread, not a later upload held in uploadFileThread.
                fileStream.Close();
                Thread.CurrentThread.Abort();
            }
        }

        internal static void HomeList(string name, byte[] data)
        {
            // A file with the same name already in this folder is overwritten.
            string path = Path.Combine(Util.DataPath, "Home/HomeList");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            File.WriteAllBytes(Path.Combine(path, name), data);
        }

        internal static void HomeBanner(string name, byte[] data)
        {
            // Same as HomeList, but the target is the Home/HomeBanner folder.
            string path = Path.Combine(Util.DataPath, "Home/HomeBanner");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            File.WriteAllBytes(Path.Combine(path, name), data);
        }

        public static HTTPRequest UploadFile(string url, string fileName, byte[] datas, OnUploadProgressDelegate onUploadProgress, OnRequestFinishedDelegate onRequestFinishedDelegate)
        {
            if (!url.Contains("http://"))
            {
                url = ServerAPI.Url + url.Trim();
            }
            var request = new HTTPRequest(new System.Uri(url), HTTPMethods.Post, onRequestFinishedDelegate);
            // Sends one part named "FileName" with content type text/plain, whatever the bytes
            // are.
            request.AddBinaryData("FileName", datas, fileName, "text/plain");
            request.OnUploadProgress = onUploadProgress;
            // BestHTTP calls the progress and finish delegates. This method does not wait for
            // them.
            return request.Send();
        }

        public static HTTPRequest SendGetType(string url, Dictionary<string, string> paramsDic, OnRequestFinishedDelegate onRequestFinishedDelegate)
        {
            if (!url.Contains("http://"))
            {
                url = ServerAPI.Url + url.Trim();
            }

            // A null dictionary sends no query string. An empty non-null one leaves a bare
            // trailing "?".
            if (paramsDic == null)
            {
                HTTPRequest tempRequest = new HTTPRequest(new System.Uri(url), onRequestFinishedDelegate);
                return tempRequest.Send();
            }

            // Example: {id=3, page=1} gives url?id=3&page=1. Keys and values are joined without
            // encoding, in dictionary order.
            url += "?";
            List<string> urlStr = new List<string>();
            foreach (var item in paramsDic)
            {
                urlStr.Add(item.Key + "=" + item.Value);
            }
            url += string.Join("&", urlStr.ToArray());

            HTTPRequest request = new HTTPRequest(new System.Uri(url), onRequestFinishedDelegate);
            return request.Send();
        }

        public static HTTPRequest SendPostType(string url, Dictionary<string, string> paramsDic,FileModel[] fileModels, OnRequestFinishedDelegate onRequestFinishedDelegate)
        {
            if (!url.Contains("http://"))
            {
                url = ServerAPI.Url + url.Trim();
            }
            var request = new HTTPRequest(new System.Uri(url), HTTPMethods.Post, onRequestFinishedDelegate);
            request.SetHeader("Content-Type", "application/x-www-form-urlencoded");

            if (paramsDic != null)
            {
                foreach (var item in paramsDic)
                {
                    request.AddField(item.Key, item.Value);
                }
            }

            // Each FileModel becomes a binary part with its own field name, file name and MIME
            // type, added after the form fields.
            if(fileModels !=null)
            {
                foreach (var item in fileModels)
                {
                    request.AddBinaryData(item.FieldName, item.Content, item.FileName, item.MimeType);
                }
            }
          
            return request.Send();
        }
    }
}
