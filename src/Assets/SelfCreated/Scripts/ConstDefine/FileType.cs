namespace Assets.SelfCreated.Scripts.ConstDefine
{
    /// <summary>
    /// NetworkManager.DownloadFile 的文件类别；MapPackage 由 LargeFileDownloadView 断点下载
    /// </summary>
    public enum FileType
    {
        LargeFile,
        MapPackage
    }
}
