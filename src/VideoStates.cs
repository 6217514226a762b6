/// <summary>
/// 扫描场景中视频的显示状态：普通或全屏
/// </summary>
public enum VideoStates
{
    UNFILL,
    FULLSCREEN
}
