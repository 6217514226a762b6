/*
 * Downloads one URL to a file on a background thread, resuming from the file's current size with
 * an HTTP range request. PauseDown sets a flag the thread checks between 8 KB reads. ContinueDown
 * waits for a paused thread to exit and starts a new one, which carries on from where the file
 * ends. When a pass ends without a pause, Update on the main thread destroys the component, and
 * OnDestroy raises the pause flag so a running thread stops.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Assets.SelfCreated.Scripts.Utility;
using UnityEngine;

namespace Assets.SelfCreated.Scripts.Network
{
    /// <summary>
    /// 大文件（FileType.MapPackage）的断点续传下载，挂在 NetworkManager 上，可暂停、继续，下载完移除自己
    /// </summary>
    public class LargeFileDownloadView : MonoBehaviour
    {
        private string url;
        private string savePath;
        private Thread downThread;
        /// <summary>
        /// These flags are volatile because the download thread reads them while the main thread
        /// writes them.
        /// </summary>
        private volatile bool isPause;
        private volatile bool isFinished;

        public void StartDown(string fileUrl, string path)
        {
            url = fileUrl;
            savePath = path;
            ContinueDown();
        }

        public void PauseDown()
        {
            isPause = true;
        }

        public void ContinueDown()
        {
            // A live thread that is not paused is left alone, so two threads never write the same
            // file at once.
            if (downThread != null && downThread.IsAlive)
            {
                if (!isPause)
                {
                    return;
                }
                // 等暂停中的线程退出后再从文件末尾续传
                downThread.Join();
            }
            isPause = false;
            downThread = new Thread(Download);
            downThread.IsBackground = true;
            downThread.Start();
        }

        void Download()
        {
            try
            {
                string dir = Path.GetDirectoryName(savePath);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                long length = File.Exists(savePath) ? new FileInfo(savePath).Length : 0;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (length > 0)
                {
                    request.AddRange(length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(savePath, response.StatusCode == HttpStatusCode.PartialContent ? FileMode.Append : FileMode.Create))
                {
                    byte[] buffer = new byte[8192];
                    int count;
                    while (!isPause && (count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, count);
                    }
                }
                // A pause stops the loop early, so finishing is recorded only when the stream ran
                // out.
                isFinished = !isPause;
            }
            catch (Exception ex)
            {
                Util.LogError("下载失败：" + url + " " + ex.Message);
            }
        }

        void Update()
        {
            if (isFinished)
            {
                Destroy(this);
            }
        }

        void OnDestroy()
        {
            isPause = true;
        }
    }
}
