/// <summary>
///模块类别枚举
/// </summary>
public class ModuleType
{
    /// <summary>
    /// Module codes are numeric strings, not ints, so compare them as text.
    /// </summary>
    public const string MovieModule = "1";
    public const string EnterPriseRevealsModule ="2";
    public const string BookModule = "3";
    public const string ActivityModule = "4";
}
