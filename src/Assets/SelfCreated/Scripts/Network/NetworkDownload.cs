using Assets.SelfCreated.Scripts.Framework.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Assets.SelfCreated.Scripts.Network
{
    /// <summary>
    /// 下载
    /// </summary>
    public class NetworkDownload : IDisposable
    {
        /// <summary>
        /// The lock and queue are static, so all instances share one download queue.
        /// </summary>
        private static readonly object m_lockObj = new object();
        private Thread downThread;
        private static Queue<ThreadEventModel> downFileQueue = new Queue<ThreadEventModel>();
        private ThreadEventModel model;

        private bool IsNext;
        private bool IsBeginDown;
        public NetworkDownload()
        {
            // The worker calls Update over and over until Dispose aborts it.
            downThread = new Thread(() => { while (true) { Update(); Thread.Sleep(10); } });
            downThread.IsBackground = true;
            downThread.Start();
        }

        private void StartDown()
        {
            IsBeginDown = true;
            IsNext = true;
        }

        /// <summary>
        /// Takes at most one queued item per call, and only after StartDown. IsNext is cleared
        /// before the download starts and set again when it ends.
        /// </summary>
        void Update()
        {
            if (!IsBeginDown)
                return;

            if (!IsNext)
                return;

            lock (m_lockObj)
            {
                if (downFileQueue.Count > 0)
                {
                    model = downFileQueue.Dequeue();
                    try
                    {
                        IsNext = false;
                        OnDownLoadFile(model);
                    }
                    catch (Exception)
                    {
                        IsNext = true;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the target folder if needed, then starts an asynchronous download to SavePath.
        /// Its end, whether done or failed, lets the next queued file start.
        /// </summary>
        void OnDownLoadFile(ThreadEventModel model)
        {
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(model.SavePath)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(model.SavePath));
            }
            using (System.Net.WebClient client = new System.Net.WebClient())
            {
                client.DownloadFileCompleted += (sender, e) => IsNext = true;
                client.DownloadFileAsync(new System.Uri(model.Url), model.SavePath);
            }
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        /// <param name="modelList"></param>
        public void AddEvent(List<ThreadEventModel> modelList)
        {
            // Enqueues the whole list under the lock and starts the queue on the first batch.
            lock (m_lockObj)
            {
                for (int i = 0; i < modelList.Count; i++)
                {
                    downFileQueue.Enqueue(modelList[i]);
                }
                if (!IsBeginDown)
                    StartDown();
            }
        }

        /// <summary>
        /// Aborts the worker and empties the queue. Because the queue is static, other instances lose
        /// its files too, but can still queue new ones.
        /// </summary>
        public void Dispose()
        {
            downThread.Abort();
            lock (m_lockObj)
            {
                downFileQueue.Clear();
            }
            model = null;
            IsNext = false;
            IsBeginDown = false;
        }
    }
}
