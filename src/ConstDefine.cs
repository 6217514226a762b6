/// <summary>
/// 服务器返回码。在 Assets.SelfCreated.Scripts.* 命名空间内这个名字指向同名的命名空间，只能在全局代码中使用
/// </summary>
public class ConstDefine
{
    public const string Code000000 = "000000";
}
