// Stand-in for the maker's helper library (ToolsHelper): the Windows ini reader.
using System.Runtime.InteropServices;
using System.Text;

namespace ToolsHelper.Tool
{
    public static class Win32API
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
    }
}
