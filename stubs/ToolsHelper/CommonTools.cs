// Stand-in for the maker's helper library (ToolsHelper): paths, the iTunes checks and the signer check.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace ToolsHelper.Tool
{
    public static class CommonTools
    {
        public enum FolderType
        {
            iTunesFolder
        }

        public static string GetAPPDATAPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// iTunes is installed when its install folder, read from the registry, holds iTunes.exe.
        /// </summary>
        public static bool CheckiTunesInstall()
        {
            string folder = iTunesFolderPath(FolderType.iTunesFolder);
            return !string.IsNullOrEmpty(folder) && File.Exists(Path.Combine(folder, "iTunes.exe"));
        }

        /// <summary>
        /// Install folder from the registry, or "" when it is not there.
        /// </summary>
        public static string iTunesFolderPath(FolderType type)
        {
            object folder = new Register(@"SOFTWARE\Apple Computer, Inc.\iTunes", RegDomain.LocalMachine).ReadRegeditKey("InstallDir");
            return folder == null ? "" : folder.ToString();
        }

        /// <summary>
        /// True when the file carries an Authenticode certificate issued to signerName.
        /// </summary>
        public static bool GetNameOfSigner(string filePath, string signerName)
        {
            try
            {
                X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
                return cert.GetNameInfo(X509NameType.SimpleName, false) == signerName;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
