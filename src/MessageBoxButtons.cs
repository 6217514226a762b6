/// <summary>
/// The message box styles of UiRoot.ShowMessage; each needs one action per button, in this order.
/// </summary>
public enum MessageBoxButtons
{
    Nothing,
    AbortRetryIgnore,
    OK,
    OKCancel,
    RetryCancel,
    YesNo,
    YesNoCancel,
    OKHorizontal
}
