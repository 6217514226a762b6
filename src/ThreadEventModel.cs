/// <summary>
/// One file for ThreadManager to fetch: Url to SavePath; Md5 (hex) is checked when given.
/// </summary>
public class ThreadEventModel
{
    public string Url;
    public string SavePath;
    public int Index;
    public string Md5;

    public ThreadEventModel(string url, string savePath, int index, string md5 = null)
    {
        Url = url;
        SavePath = savePath;
        Index = index;
        Md5 = md5;
    }
}
