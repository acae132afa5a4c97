/*
 * String helpers that join a list of strings into one delimited string, optionally wrapping each
 * item in a qualifier and doubling apostrophes for SQL literals.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DortaVan.Flasher.Services.Gauges
{
    public static class StringUtils
    {
        /// <summary>
        ///     doubles apostrophes for use in SQL string literals
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        static string DuplicateTicksForSql(this string s)
        {
            // Each apostrophe is doubled, so it's becomes it''s; the method is private and is
            // called by ToDelimitedString.
            return s.Replace("\'", "\'\'");
        }

        /// <summary>
        /// Writes the delimiter, plus a space if asked, only between items, and an empty list gives
        /// "". Example: ["a", "b'c"] with ",", spaces, qualifier "'" and doubling gives 'a',
        /// 'b''c'.
        /// </summary>
        public static string ToDelimitedString(this List<string> list, string delimiter = ":", bool insertSpaces = false, string qualifier = "", bool duplicateTicksForSQL = false)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < list.Count; i++)
            {
                var listItem = (duplicateTicksForSQL) ? DuplicateTicksForSql(list[i]) : list[i];
                sb.Append((qualifier == string.Empty) ? listItem : string.Format("{1}{0}{1}", listItem, qualifier));
                if (i >= list.Count - 1) continue;
                sb.Append(delimiter);
                if (insertSpaces)
                {
                    sb.Append(' ');
                }
            }
            return sb.ToString();
        }
    }
}
