// Stand-in for the maker's helper library (ToolsHelper): plist reading, handed on to plist-cil.
using Claunia.PropertyList;

namespace ToolsHelper.Plist
{
    public static class PListReadWrite
    {
        /// <summary>
        /// Reads an XML, binary or ASCII plist. Dictionaries come back as
        /// Dictionary&lt;string, object&gt;, arrays as object[].
        /// </summary>
        public static object readPlist(string path)
        {
            return PropertyListParser.Parse(path).ToObject();
        }
    }
}
