// Stand-in for the maker's helper library (ToolsHelper): registry access over Microsoft.Win32.Registry.
using Microsoft.Win32;

namespace ToolsHelper.Tool
{
    public enum RegDomain
    {
        LocalMachine,
        CurrentUser
    }

    /// <summary>
    /// One registry key, read from the chosen hive.
    /// </summary>
    public class Register
    {
        private readonly string _subKey;
        private readonly RegDomain _domain;

        public Register(string subKey, RegDomain domain)
        {
            _subKey = subKey.Trim('\\');
            _domain = domain;
        }

        private RegistryKey OpenKey()
        {
            RegistryKey root = _domain == RegDomain.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
            return root.OpenSubKey(_subKey);
        }

        public bool IsSubKeyExist()
        {
            using (RegistryKey key = OpenKey())
            {
                return key != null;
            }
        }

        /// <summary>
        /// The value's data, or null when the key or the value is missing.
        /// </summary>
        public object ReadRegeditKey(string name)
        {
            using (RegistryKey key = OpenKey())
            {
                return key == null ? null : key.GetValue(name);
            }
        }
    }
}
