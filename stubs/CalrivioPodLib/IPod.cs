// Stand-in for the device layer (CalrivioPodLib): a device is a folder named by its serial number
// under the device root folder (appSettings key "DeviceRoot"); see README.md.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using CalrivioPodLib.Applications;
using CalrivioPodLib.IPodDevice.FileSystems;
using ToolsHelper.Plist;

namespace CalrivioPodLib
{
    public class IPod
    {
        /// <summary>
        /// Reads the folder's device.plist; throws when it is missing or incomplete.
        /// </summary>
        internal IPod(string folder)
        {
            Folder = folder;
            Dictionary<string, object> info = (Dictionary<string, object>)PListReadWrite.readPlist(Path.Combine(folder, "device.plist"));
            DeviceInfo = new DeviceInfo()
            {
                SerialNumber = Path.GetFileName(folder),
                DeviceName = info["DeviceName"].ToString(),
                Version = info["ProductVersion"].ToString(),
                DeviceType = GetDeviceType(info["DeviceClass"].ToString())
            };
            FileSystem = new FileSystem(folder);
            ApplicationManager = new ApplicationManager(folder);
        }

        internal string Folder { get; private set; }

        public DeviceInfo DeviceInfo { get; private set; }

        public FileSystem FileSystem { get; private set; }

        public ApplicationManager ApplicationManager { get; private set; }

        private static DeviceTypeEnum GetDeviceType(string deviceClass)
        {
            switch (deviceClass)
            {
                case "iPhone":
                    return DeviceTypeEnum.Apple4Iphone;
                case "iPad":
                    return DeviceTypeEnum.AppleIPad;
                case "iPod":
                    return DeviceTypeEnum.AppleIPodTouch;
                default:
                    return DeviceTypeEnum.Unknown;
            }
        }
    }

    public class DeviceInfo
    {
        public string SerialNumber { get; internal set; }
        public string DeviceName { get; internal set; }
        /// <summary>
        /// The iOS version.
        /// </summary>
        public string Version { get; internal set; }
        public DeviceTypeEnum DeviceType { get; internal set; }
    }

    public static class Device
    {
        internal static FileSystemWatcher Watcher;

        /// <summary>
        /// The folder that holds one folder per device: the "DeviceRoot" setting, relative to the
        /// program's folder when not rooted, else %APPDATA%\calriVio\Devices.
        /// </summary>
        internal static string RootFolder
        {
            get
            {
                string root = ConfigurationManager.AppSettings["DeviceRoot"];
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "calriVio", "Devices");
                }
                root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, root);
                Directory.CreateDirectory(root);
                return root;
            }
        }

        public static void StopListeningForDeviceChanges()
        {
            if (Watcher != null)
            {
                Watcher.Dispose();
                Watcher = null;
            }
        }
    }

    public static class Helpers
    {
        /// <summary>
        /// Seconds as hh:mm:ss.
        /// </summary>
        public static string GetProgressTimeString(int seconds)
        {
            return TimeSpan.FromSeconds(seconds).ToString(@"hh\:mm\:ss");
        }
    }
}

namespace CalrivioPodLib.IPodDevice.FileSystems
{
    public enum DeviceTypeEnum
    {
        Unknown,
        Apple4Iphone,
        OldModelAppleIphone2G,
        AppleIPad,
        AppleIPodTouch
    }

    public class FileSystem
    {
        private readonly string _folder;

        internal FileSystem(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// A file or folder of that path in the device.
        /// </summary>
        public bool FileExists(string path)
        {
            string fullPath = Path.Combine(_folder, path.TrimStart('/', '\\'));
            return File.Exists(fullPath) || Directory.Exists(fullPath);
        }

        /// <summary>
        /// The device's connection, an IPhoneConnector.IPhone.
        /// </summary>
        public object GetProvider()
        {
            return new IPhoneConnector.IPhone(_folder);
        }
    }
}

namespace CalrivioPodLib.Util
{
    public static class GlobalTools
    {
        /// <summary>
        /// The folder devices read nothing from iTunes.dll, so there is no offset in it to keep.
        /// </summary>
        public static int GetCigOffset()
        {
            return 0;
        }

        public static string GetAppDataTempPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "calriVio", "Temp");
            Directory.CreateDirectory(path);
            return path;
        }

        public static string GetiTunesVersion()
        {
            return GetFileVersion(ToolsHelper.RegisterInfo.SoftwareInfo.getInstence().iTunesDllPath);
        }

        /// <summary>
        /// The file's version, or "" when it has none or cannot be read.
        /// </summary>
        public static string GetFileVersion(string path)
        {
            try
            {
                return System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileVersion ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
