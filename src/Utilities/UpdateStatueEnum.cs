/*
 * Outcome codes for the update check and the download; Success is the zero value.
 */
namespace AppTransUI.Utilities
{
    /// <summary>
    /// 更新检查与下载的结果
    /// </summary>
    public enum UpdateStatueEnum
    {
        Success,
        Failed,
        NoNetwork,
        NetworkNotAllowAccess,
        ServerRespondError,
        BadRequest
    }
}
