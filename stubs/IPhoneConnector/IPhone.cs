// Stand-in for the device layer (IPhoneConnector): a device folder's home screen, SpringBoard.plist,
// which maps each app key to the name shown, and the connection failure events.
using System;
using System.Collections.Generic;
using System.IO;
using Claunia.PropertyList;
using ToolsHelper.Plist;

namespace IPhoneConnector
{
    public class IPhone
    {
        private readonly string _folder;
        private Dictionary<string, string> _appDisplayNames;

        internal IPhone(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Reads the springboard; false, and OpenServiceFaildEvent, when it cannot be read.
        /// </summary>
        public bool InitAppIconSpringBoard()
        {
            try
            {
                Dictionary<string, object> springBoard = (Dictionary<string, object>)PListReadWrite.readPlist(Path.Combine(_folder, "SpringBoard.plist"));
                _appDisplayNames = new Dictionary<string, string>();
                foreach (KeyValuePair<string, object> app in springBoard)
                {
                    _appDisplayNames[app.Key] = app.Value.ToString();
                }
                return true;
            }
            catch (Exception)
            {
                IPhoneConnectionListener.RaiseOpenServiceFaild();
                return false;
            }
        }

        public Dictionary<string, string> GetAppKeyAndDisplayName()
        {
            return _appDisplayNames;
        }

        public void CloseAppIconconnect()
        {
            _appDisplayNames = null;
        }

        /// <summary>
        /// Puts an installed app on the device's home screen.
        /// </summary>
        internal static void AddAppIcon(string folder, string appKey, string displayName)
        {
            string path = Path.Combine(folder, "SpringBoard.plist");
            NSDictionary springBoard = File.Exists(path) ? (NSDictionary)PropertyListParser.Parse(path) : new NSDictionary();
            springBoard[appKey] = new NSString(displayName);
            PropertyListParser.SaveAsXml(springBoard, new FileInfo(path));
        }
    }

    public static class IPhoneConnectionListener
    {
        public delegate void OpenServiceFaildHandler();
        public delegate void FailToConnectHandler(string errorMsgKey);

        public static event OpenServiceFaildHandler OpenServiceFaildEvent;
        /// <summary>
        /// Raised with the resource key of the message to show.
        /// </summary>
        public static event FailToConnectHandler FailToConnect;

        internal static void RaiseOpenServiceFaild()
        {
            OpenServiceFaildHandler handler = OpenServiceFaildEvent;
            if (handler != null)
            {
                handler();
            }
        }

        internal static void RaiseFailToConnect(string errorMsgKey)
        {
            FailToConnectHandler handler = FailToConnect;
            if (handler != null)
            {
                handler(errorMsgKey);
            }
        }
    }
}
