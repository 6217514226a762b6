/*
 * Runs one background thread that drains the static downFileQueue, writing each file through a
 * temporary file with an optional MD5 check. Callbacks never run on the worker: Post queues them
 * in mainThreadActions, and Update executes them on Unity's main thread. AddEvent starts a worker
 * when none exists, and the worker clears itself when it finds the queue empty. Both happen under
 * the downFileQueue lock, so a later AddEvent starts a fresh thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Assets.SelfCreated.Scripts.Utility;

/// <summary>
/// Downloads queued files one by one on a worker thread; the callbacks run on the main thread,
/// from Update.
/// </summary>
public class ThreadManager : Manager
{
    /// <summary>
    /// Files still to fetch. Clearing it cancels the rest of the batch, and then no done call comes.
    /// </summary>
    public static Queue<ThreadEventModel> downFileQueue = new Queue<ThreadEventModel>();

    /// <summary>
    /// This list has its own lock. The worker adds to it and Update empties it.
    /// </summary>
    private readonly List<Action> mainThreadActions = new List<Action>();
    private Thread worker;
    /// <summary>
    /// Counts the files added since the current worker started. The worker compares it with its own
    /// finished count to decide whether to report completion, and resets it to 0 on exit.
    /// </summary>
    private int queued;
    private Action<string, ThreadEventModel> onDone;
    private Action<string> onProgress;

    /// <summary>
    /// Queues the files. progress gets texts like "正在下载资源 2/5 40%"; done gets "下载完成" and the
    /// last file once every queued file is fetched. The latest call's callbacks are used.
    /// </summary>
    public void AddEvent(List<ThreadEventModel> models, Action<string, ThreadEventModel> done, Action<string> progress)
    {
        // An empty list returns early, so it neither replaces the callbacks nor starts a thread.
        if (models.Count == 0)
        {
            return;
        }
        lock (downFileQueue)
        {
            foreach (ThreadEventModel model in models)
            {
                downFileQueue.Enqueue(model);
            }
            queued += models.Count;
            onDone = done;
            onProgress = progress;
            // The worker clears this field under the same lock it uses for this check. So a worker
            // that is just exiting either sees the new files or has already cleared the field, and
            // a new thread then starts.
            if (worker == null)
            {
                worker = new Thread(Download);
                worker.IsBackground = true;
                worker.Start();
            }
        }
    }

    private void Download()
    {
        // finished counts every dequeued file, failed ones included, because it is incremented
        // after the catch. A batch with failed downloads therefore still reports completion.
        int finished = 0;
        ThreadEventModel model = null;
        while (true)
        {
            int total;
            lock (downFileQueue)
            {
                if (downFileQueue.Count == 0)
                {
                    // Clearing downFileQueue mid-batch leaves finished below queued, so no done
                    // call is posted. For example, if 5 are queued and the queue is cleared during
                    // the third, finished ends at 3, not 5.
                    bool complete = finished == queued;
                    Action<string, ThreadEventModel> done = onDone;
                    ThreadEventModel last = model;
                    queued = 0;
                    worker = null;
                    if (complete && done != null)
                    {
                        Post(() => done("下载完成", last));
                    }
                    return;
                }
                model = downFileQueue.Dequeue();
                // total is the files already done, plus this one, plus those still waiting, so it
                // grows if AddEvent adds files mid-batch. For example, 1 finished with 3 left
                // after the dequeue reports 2/5.
                total = finished + 1 + downFileQueue.Count;
            }
            try
            {
                Fetch(model, finished + 1, total);
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the loop moves on to the next file.
                Util.LogError("下载失败 " + model.Url + ": " + ex.Message);
            }
            finished++;
        }
    }

    /// <summary>
    /// Writes to a temporary file first, so a broken download never stands at SavePath.
    /// </summary>
    private void Fetch(ThreadEventModel model, int number, int total)
    {
        string dir = Path.GetDirectoryName(model.SavePath);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        // The .tmp file sits next to the target, so the final File.Move stays within one
        // directory.
        string temp = model.SavePath + ".tmp";
        using (WebResponse response = WebRequest.Create(model.Url).GetResponse())
        using (Stream input = response.GetResponseStream())
        using (FileStream output = File.Create(temp))
        {
            // When ContentLength is not positive, no length is known and only the initial 0%
            // report is sent.
            long length = response.ContentLength;
            long read = 0;
            int percent = -1;
            byte[] buffer = new byte[64 * 1024];
            int n;
            Progress(number, total, 0);
            while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, n);
                read += n;
                // percent starts at -1, so the first chunk always reports, and after that a report
                // goes out only when the whole percentage changes. For example, 65536 bytes of
                // 200000 gives 32.
                if (length > 0 && read * 100 / length != percent)
                {
                    percent = (int)(read * 100 / length);
                    Progress(number, total, percent);
                }
            }
        }
        // An empty Md5 skips the check, and the comparison ignores case. The thrown IOException is
        // caught and logged in Download.
        if (!string.IsNullOrEmpty(model.Md5) && !string.Equals(Util.GetMD5ByFile(temp), model.Md5, StringComparison.OrdinalIgnoreCase))
        {
            File.Delete(temp);
            throw new IOException("md5 不一致");
        }
        // The old file is deleted first because File.Move fails when the destination already
        // exists.
        if (File.Exists(model.SavePath))
        {
            File.Delete(model.SavePath);
        }
        File.Move(temp, model.SavePath);
    }

    private void Progress(int number, int total, int percent)
    {
        // The callback is read once into a local, so the posted action keeps using it even if
        // AddEvent later replaces onProgress.
        Action<string> progress = onProgress;
        if (progress != null)
        {
            string text = string.Format("正在下载资源 {0}/{1} {2}%", number, total, percent);
            Post(() => progress(text));
        }
    }

    private void Post(Action action)
    {
        lock (mainThreadActions)
        {
            mainThreadActions.Add(action);
        }
    }

    void Update()
    {
        Action[] actions;
        lock (mainThreadActions)
        {
            if (mainThreadActions.Count == 0)
            {
                return;
            }
            // The actions are copied and the list cleared under the lock, then run outside it.
            // This lets callbacks and the worker Post without blocking, and actions added
            // meanwhile run on the next frame.
            actions = mainThreadActions.ToArray();
            mainThreadActions.Clear();
        }
        foreach (Action action in actions)
        {
            action();
        }
    }
}
