/*
 * String helpers: capitalizing the first letter, a standard date text with or without time zone
 * for a given date or the current one, and shared regular expressions for file names, whitespace
 * and allowed markup.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZendeNex
{
    [IgnoreNamespace]
    public static class Strings
    {
        public static string ParaCase(string s)
        {
            // Only the first character is raised and the rest is kept as is, so "hello World"
            // becomes "Hello World". Null gives "".
            return s == null ? "" : s.Substr(0, 1).ToUpperCase() + s.Substr(1);
        }

        [AlternateSignature]
        public static extern string StdDate();

        public static string StdDate(Date date)
        {
            Date d = date ?? new Date();
            return d.ToDateString() + d.Format(" hh:mm tt");
        }

        [AlternateSignature]
        public static extern string StdTzDate();

        public static string StdTzDate(Date date)
        {
            Date d = date ?? new Date();
            return d.ToDateString() + d.Format(" hh:mm tt zzz");
        }

        /// <summary>
        /// Matches each run of characters other than word characters, dots and hyphens, as found in
        /// a file name.
        /// </summary>
        public static readonly RegularExpression SafeFileNameRx = (RegularExpression)Script.Literal("/[^\\w\\d.-]+/g");
        public static readonly RegularExpression RxSquish = new RegularExpression(@"\s", "g");
        public static readonly RegularExpression RxCompress = new RegularExpression(@"\s+", "g");

        /// <summary>
        /// Has four capture groups: an opening or closing tag from the listed set (span may carry
        /// attributes, img must), a bare &lt;, a bare &gt;, and an entity or bare &amp;.
        /// </summary>
        private static readonly RegularExpression AllowedTagsRx = (RegularExpression)Script.Literal(@"/(<\/?(?:b|i|u|em|h[0-9]|p|blockquote|abbr|acronym|address|cite|code|del|dfn|sub|sup|strike|big|small|pre|xmp|strong|ul|ol|li|dl|dt|dd|span(?:\s[^>]*)?|img(?:\s[^>]+))>)|(<)|(>)|(&(?:#[0-9]+|[a-z]+);|&)/gi");
    }
}
