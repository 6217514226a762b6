/// <summary>
/// UserInfoTable 的一行
/// </summary>
public class UserInfoTable
{
    public string Id { get; set; }

    public string UserId { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// QQ, Phone and WeChat are free text, and no format is checked for any of them.
    /// </summary>
    public string QQ { get; set; }

    public string Phone { get; set; }

    public string WeChat { get; set; }

    public string IsDelete { get; set; }
}
