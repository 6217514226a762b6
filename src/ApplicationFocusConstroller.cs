/*
 * A command that only logs the message body after a focus prefix and changes no state.
 */
using Assets.SelfCreated.Scripts.Framework.Interfaces;
using Assets.SelfCreated.Scripts.Utility;

/// <summary>
/// 应用程序获取焦点的命令（FocusMessage）
/// </summary>
public class ApplicationFocusConstroller : ICommand
{
    public void Execute(IMessage message)
    {
        Util.Log("应用程序获取焦点：" + message.Body);
    }
}
