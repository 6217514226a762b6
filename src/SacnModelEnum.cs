/// <summary>
/// 扫描模式：识别到标识卡后显示模型还是播放视频
/// </summary>
public enum SacnModelEnum
{
    Model,
    Video
}
