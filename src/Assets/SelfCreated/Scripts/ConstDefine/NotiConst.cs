/*
 * Notification names for startup, focus, update, download progress, loading and resource loading.
 * Each value is the PascalCase form of its field name.
 */
namespace Assets.SelfCreated.Scripts.ConstDefine
{
    /// <summary>
    /// 消息常量
    /// </summary>
    public class NotiConst
    {
        public const string START_UP = "StartUp";
        public const string FOCUS_MESSAGE = "FocusMessage";
        public const string UPDATE_MESSAGE = "UpdateMessage";
        public const string UPDATE_DOWNLOAD = "UpdateDownload";
        public const string UPDATE_PROGRESS = "UpdateProgress";
        public const string LOADING_MESSAGE = "LoadingMessage";
        public const string LOAD_RESOURCE = "LoadResource";
    }
}
