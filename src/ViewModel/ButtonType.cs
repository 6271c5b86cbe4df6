/*
 * Passed to MessageViewModel to choose which buttons a message shows.
 */
namespace AppTransUI.ViewModel
{
    /// <summary>
    /// 消息框的按钮组合
    /// </summary>
    public enum ButtonType
    {
        NoButton,
        Ok,
        OkCancel,
        Yes,
        YesNO,
        YesAllYesNo
    }
}
