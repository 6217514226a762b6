/// <summary>
/// 图书页的另一首背景音乐（1.mp3），做法同 VudioPlayHandleEvent
/// </summary>
public class VideoPlayHandleTwo : VudioPlayHandleEvent
{
    protected override string Mp3Name
    {
        get { return "1.mp3"; }
    }
}
