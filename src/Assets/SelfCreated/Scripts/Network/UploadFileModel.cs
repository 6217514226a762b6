/*
 * Carries one upload's target address, bytes and save name, plus a timeout flag and a progress
 * callback taking IMessage, to the upload thread.
 */
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using System;

namespace Assets.SelfCreated.Scripts.Network
{
    /// <summary>
    /// NetworkBase.UploadFile 交给上传线程的参数
    /// </summary>
    public class UploadFileModel
    {
        public string Address { get; set; }

        public byte[] Datas { get; set; }

        public string SaveName { get; set; }

        /// <summary>
        /// 置为 true 时上传线程停止写入
        /// </summary>
        public bool IsTimeOut { get; set; }

        public Action<IMessage> ProgressDelegate { get; set; }
    }
}
