// Stand-in for the device layer (CalrivioPodLib): the apps of a device folder. Each app is a folder
// Applications/<app key> with an iTunesMetadata.plist (itemName, bundleShortVersionString).
using System;
using System.Collections.Generic;
using System.IO;
using ToolsHelper.Plist;
using ToolsHelper.SysLog;

namespace CalrivioPodLib.Applications
{
    public class ApplicationEntry
    {
        public string AppKey { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
    }

    public class ApplicationManager
    {
        private readonly string _folder;

        internal ApplicationManager(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Every app folder whose metadata can be read.
        /// </summary>
        public List<ApplicationEntry> ParseAppList()
        {
            List<ApplicationEntry> apps = new List<ApplicationEntry>();
            string appsFolder = Path.Combine(_folder, "Applications");
            if (Directory.Exists(appsFolder))
            {
                foreach (string appFolder in Directory.GetDirectories(appsFolder))
                {
                    string appKey = Path.GetFileName(appFolder);
                    try
                    {
                        apps.Add(getAppPlist(appKey, "iTunesMetadata.plist", new ApplicationEntry() { AppKey = appKey }));
                    }
                    catch (Exception ex)
                    {
                        LogMessager.Write("Unreadable app " + appFolder + ": " + ex.Message, LogMessager.LogMessageType.Error);
                    }
                }
            }
            return apps;
        }

        /// <summary>
        /// Fills the entry's name and version from the app's plist.
        /// </summary>
        public ApplicationEntry getAppPlist(string appKey, string plistName, ApplicationEntry entry)
        {
            Dictionary<string, object> metadata = (Dictionary<string, object>)PListReadWrite.readPlist(Path.Combine(_folder, "Applications", appKey, plistName));
            entry.AppName = metadata["itemName"].ToString();
            entry.AppVersion = metadata["bundleShortVersionString"].ToString();
            return entry;
        }
    }
}
