/*
 * Text content for a stage description view: headlines, sublines, text blocks and up to four
 * string lists. The computed heights size each list. Every item in a list gets the same row
 * height: 60 when any entry is longer than 40 characters, and 35 otherwise.
 */
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Models
{
    public class StageDescription
    {
        public string Headline1 { get; set; }
        public string Headline2 { get; set; }
        public string Headline3 { get; set; }
        public string Headline4 { get; set; }
        public string Headline5 { get; set; }

        public string Subline1 { get; set; }
        public string Subline2 { get; set; }
        public string Subline3 { get; set; }
        public string Subline4 { get; set; }
        public string Subline5 { get; set; }
        public string Subline6 { get; set; }

        public string Block1 { get; set; }
        public string Block2 { get; set; }
        public string Block3 { get; set; }

        public IEnumerable<string> List { get; set; }
        public IEnumerable<string> List2 { get; set; }
        public IEnumerable<string> List3 { get; set; }
        public IEnumerable<string> List4 { get; set; }
        public string List2Headline { get; set; }

        /// <summary>
        /// Example: three items, one of them 45 characters long, give ItemHeight1 = 60 and
        /// ListHeight = 180. A null List gives 35 and 0.
        /// </summary>
        public int ItemHeight1 => List?.Any(x => x.Length > 40) == true ? 60 : 35;
        public int ItemHeight2 => List2?.Any(x => x.Length > 40) == true ? 60 : 35;
        public int ItemHeight3 => List3?.Any(x => x.Length > 40) == true ? 60 : 35;
        public int ItemHeight4 => List4?.Any(x => x.Length > 40) == true ? 60 : 35;

        /// <summary>
        /// Count() enumerates the sequence on every read. A null list yields a null count, which
        /// GetValueOrDefault turns into 0.
        /// </summary>
        public int ListHeight => (List?.Count()).GetValueOrDefault() * ItemHeight1;
        public int List2Height => (List2?.Count()).GetValueOrDefault() * ItemHeight2;
        public int List3Height => (List3?.Count()).GetValueOrDefault() * ItemHeight3;
        public int List4Height => (List4?.Count()).GetValueOrDefault() * ItemHeight4;
    }
}
