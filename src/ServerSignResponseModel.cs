/// <summary>
/// 服务器应答 {code, msg, data} 中用到的部分（JsonMapper.ToObject 按名称填写）
/// </summary>
public class ServerSignResponseModel
{
    public string code;

    public string msg;
}
