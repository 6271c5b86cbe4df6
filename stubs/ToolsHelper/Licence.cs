// Stand-in for the maker's helper library (ToolsHelper): the licence check, the licence server and
// the device report. Both licence paths always refuse: no code is ever accepted here.
using ToolsHelper.SysLog;

namespace ToolsHelper.RegisterInfo
{
    public class RegisterClass
    {
        private static RegisterClass _instence = null;

        public static RegisterClass getInstence()
        {
            if (_instence == null)
            {
                _instence = new RegisterClass();
            }
            return _instence;
        }

        /// <summary>
        /// Refuses every code; nothing is written.
        /// </summary>
        public bool WriteRegIniLicence(string registerCode)
        {
            LogMessager.WriteInfo("Licence refused by the stand-in.");
            return false;
        }
    }

    public class ActivateManager
    {
        public static ActivateManager CreateInstence()
        {
            return new ActivateManager();
        }

        /// <summary>
        /// The licence server stand-in: it always refuses.
        /// </summary>
        public bool RegisterActivateSoftware(string registerCode, char productFlag, char typeFlag)
        {
            LogMessager.WriteInfo("Activation refused by the stand-in.");
            return false;
        }
    }

    public class DeviceRegInfo
    {
        private static DeviceRegInfo _instence = null;

        public static DeviceRegInfo getInstence()
        {
            if (_instence == null)
            {
                _instence = new DeviceRegInfo();
            }
            return _instence;
        }

        /// <summary>
        /// The maker's server is not reached: the serial number is only logged.
        /// </summary>
        public void GetDeviceRegInfoByKey(string serialNumber, bool isConnected)
        {
            LogMessager.WriteInfo("Device connected: " + serialNumber);
        }
    }
}
