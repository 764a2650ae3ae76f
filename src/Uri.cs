using System;

namespace ZendeNex
{
    public static class Uri
    {
        /// <summary>
        /// Joins a folder and a file name with one '/', whatever slashes they end or start with.
        /// </summary>
        public static string Join(string path, string file)
        {
            return path.ReplaceRegex((RegularExpression)Script.Literal("/\\/+$/"), "") + "/" + file.ReplaceRegex((RegularExpression)Script.Literal("/^\\/+/"), "");
        }
    }
}
