// Stand-in for the maker's helper library (ToolsHelper): the program's log file.
using System;
using System.IO;

namespace ToolsHelper.SysLog
{
    /// <summary>
    /// Appends lines to %APPDATA%\calriVio\Log\&lt;program&gt;.log.
    /// </summary>
    public static class LogMessager
    {
        public enum LogMessageType
        {
            Info,
            Error,
            ERROR
        }

        private static readonly object _lock = new object();

        public static void WriteInfo(string message)
        {
            Write(message, LogMessageType.Info);
        }

        public static void Write(string message, LogMessageType type)
        {
            try
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "calriVio", "Log");
                Directory.CreateDirectory(folder);
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, type.ToString().ToUpperInvariant(), message, Environment.NewLine);
                lock (_lock)
                {
                    File.AppendAllText(Path.Combine(folder, RegisterInfo.SoftwareInfo.ProgramAppName + ".log"), line);
                }
            }
            catch (Exception)
            {
                // A log that cannot be written must not stop the program.
            }
        }
    }
}
