// Stand-in for the business platform's resource strings and string helpers.
using System;

namespace Kingdee.BOS
{
    public enum SubSystemType
    {
        BOS = 0,
    }
}

namespace Kingdee.BOS.Resource
{
    public static class ResManager
    {
        /// <summary>
        /// The text it is given: the stand-in holds no translations.
        /// </summary>
        public static string LoadKDString(string text, string id, SubSystemType subSystem)
        {
            return text;
        }
    }
}

namespace Kingdee.BOS.Util
{
    public static class StringUtils
    {
        public static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
