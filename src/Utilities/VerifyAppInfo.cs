/*
 * Filters a scanned application list down to the apps the connected device reports, and replaces
 * each kept entry's AppName with the device's display name. The constructor takes the device's
 * file-system provider as the connection object. StartVerifyApp opens the icon connection, reads
 * the key-to-name dictionary once and checks each entry, then closes the connection in a finally
 * block.
 */
using System.Collections.Generic;
using ToolsHelper.SysLog;

namespace AppTransUI.Utilities
{
    public class VerifyAppInfo
    {
        private CalrivioPodLib.IPod _ipod;
        private IPhoneConnector.IPhone _iphone;
        private Dictionary<string, string> _deviceDisplayAppDict;

        public VerifyAppInfo(CalrivioPodLib.IPod ipod)
        {
            this._ipod = ipod;
            if (this._ipod != null)
            {
                this._iphone = (IPhoneConnector.IPhone)this._ipod.FileSystem.GetProvider();
            }
        }

        public List<CalrivioPodLib.Applications.ApplicationEntry> StartVerifyApp(List<CalrivioPodLib.Applications.ApplicationEntry> scanAppList)
        {
            return CheckScanUserAppIsExistDevice(scanAppList);
        }

        private List<CalrivioPodLib.Applications.ApplicationEntry> CheckScanUserAppIsExistDevice(List<CalrivioPodLib.Applications.ApplicationEntry> scanAppList)
        {
            List<CalrivioPodLib.Applications.ApplicationEntry> checkAppList = new List<CalrivioPodLib.Applications.ApplicationEntry>();
            // A null or empty list returns an empty result without touching the device, because
            // InitAppIconSpringBoard is only called after the count check. If that call returns
            // false the result is also empty.
            if (scanAppList != null && scanAppList.Count > 0 && this._iphone.InitAppIconSpringBoard())
            {
                try
                {
                    _deviceDisplayAppDict = _iphone.GetAppKeyAndDisplayName();
                    foreach (CalrivioPodLib.Applications.ApplicationEntry item in scanAppList)
                    {
                        CheckAppKeyIsExistAndToScanList(checkAppList, item);
                    }
                }
                finally
                {
                    _iphone.CloseAppIconconnect();
                }
            }

            return checkAppList;
        }

        private void CheckAppKeyIsExistAndToScanList(List<CalrivioPodLib.Applications.ApplicationEntry> CheckAppList, CalrivioPodLib.Applications.ApplicationEntry item)
        {
            // With no dictionary data every entry is kept unfiltered. Otherwise entries whose
            // AppKey is missing are dropped, and kept entries are the same objects, renamed in
            // place.
            if (_deviceDisplayAppDict == null || _deviceDisplayAppDict.Count == 0)
            {
                CheckAppList.Add(item);
            }
            else
            {
                if (_deviceDisplayAppDict.ContainsKey(item.AppKey))
                {
                    item.AppName = _deviceDisplayAppDict[item.AppKey];
                    CheckAppList.Add(item);
                }
            }
        }
    }
}
