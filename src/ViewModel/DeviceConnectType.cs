/*
 * In AppInfoViewModel, leftconnect selects the left list and every other value selects the right.
 */
namespace AppTransUI.ViewModel
{
    /// <summary>
    /// 设备所在的一侧及其连接状态；noconnect 在前，未赋值的字段即为未连接
    /// </summary>
    public enum DeviceConnectType
    {
        noconnect,
        leftconnect,
        rightconnect,
        leftdisconnect,
        rightdisconnect,
        successconnect
    }
}
