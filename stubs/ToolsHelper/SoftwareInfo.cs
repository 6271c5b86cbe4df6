// Stand-in for the maker's helper library (ToolsHelper): facts about the running program and the
// iTunes it relies on. The licence is never granted here: IsRegister starts false.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ToolsHelper.Tool;

namespace ToolsHelper.RegisterInfo
{
    public enum ProgramType
    {
        Normal,
        OriAction
    }

    public class ProgramBaseInfo
    {
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public ProgramType AppType { get; set; }
    }

    public class SoftwareInfo
    {
        private static SoftwareInfo _instence = null;

        // The oldest iTunes and iOS versions the device layer works with.
        private static readonly Version MiniTunesVersion = new Version(12, 0);
        private static readonly Version MinIOSVersion = new Version(4, 0);

        /// <summary>
        /// The running program's assembly.
        /// </summary>
        private static Assembly ProgramAssembly
        {
            get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
        }

        public static string ProgramAppName
        {
            get { return ProgramAssembly.GetName().Name; }
        }

        private SoftwareInfo()
        {
            Assembly program = ProgramAssembly;
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(program, typeof(AssemblyProductAttribute));
            ProductName = product != null ? product.Product : ProgramAppName;
            ProgramBaseInfo = new ProgramBaseInfo()
            {
                AppName = ProgramAppName,
                AppVersion = program.GetName().Version.ToString(),
                AppType = ProgramType.Normal
            };
            // The release date is the date the program file was built.
            ReleaseTime = File.GetLastWriteTime(program.Location).ToString("yyyy-MM-dd");
        }

        public static SoftwareInfo getInstence()
        {
            if (_instence == null)
            {
                _instence = new SoftwareInfo();
            }
            return _instence;
        }

        public string ProductName { get; private set; }

        public ProgramBaseInfo ProgramBaseInfo { get; private set; }

        public string ReleaseTime { get; private set; }

        public bool IsRegister { get; set; }

        /// <summary>
        /// The program ships its own iTunesMobileDevice.dll beside its exe.
        /// </summary>
        public bool SelfDll
        {
            get { return File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iTunesMobileDevice.dll")); }
        }

        public string iTunesMobileDeviceDllPath
        {
            get { return ExistingFile(SharedDll("iTunesMobileDeviceDLL")); }
        }

        public string AirTrafficHostDllPath
        {
            get { return ExistingFile(SharedDll("AirTrafficHostDLL")); }
        }

        public string iTunesDllPath
        {
            get
            {
                string folder = CommonTools.iTunesFolderPath(CommonTools.FolderType.iTunesFolder);
                return string.IsNullOrEmpty(folder) ? "" : ExistingFile(Path.Combine(folder, "iTunes.dll"));
            }
        }

        public bool CheckiTunesIsSupportedBySoftware()
        {
            string dll = iTunesDllPath;
            if (string.IsNullOrEmpty(dll))
            {
                return false;
            }
            Version version;
            return Version.TryParse(FileVersionInfo.GetVersionInfo(dll).FileVersion, out version) && version >= MiniTunesVersion;
        }

        public bool CheckSoftwareSupportIOS(string iosVersion)
        {
            Version version;
            return Version.TryParse(iosVersion, out version) && version >= MinIOSVersion;
        }

        private static string SharedDll(string valueName)
        {
            object path = new Register(@"SOFTWARE\Apple Inc.\Apple Mobile Device Support\Shared", RegDomain.LocalMachine).ReadRegeditKey(valueName);
            return path == null ? "" : path.ToString();
        }

        private static string ExistingFile(string path)
        {
            return File.Exists(path) ? path : "";
        }
    }
}
