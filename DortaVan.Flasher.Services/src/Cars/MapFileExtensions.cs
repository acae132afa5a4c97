/*
 * Turns a map file's name into a label for display or for sharing. Both public methods return the
 * name unchanged when it is null or empty, and otherwise call BuildDisplayName. BuildDisplayName
 * matches the name against SWFK_Regex and returns names that don't match as they are. A matched
 * name becomes an "SWFK" label. When the connected car's ECU lists hold the same SWFK, it instead
 * becomes a stock label, or a VIN-prefixed name for export.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DortaVan.Flasher.Services.Cars.Files;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Cars
{
    public static class MapFileExtensions
    {
        public static string ToShareName(this FileDescriptor mapFile, Car connectedCar)
        {
            if (string.IsNullOrEmpty(mapFile?.Filename))
            {
                return mapFile?.Filename;
            }

            return BuildDisplayName(mapFile, connectedCar, true);
        }

        public static string ToDisplayName(this FileDescriptor mapFile, Car connectedCar)
        {
            if (string.IsNullOrEmpty(mapFile?.Filename))
            {
                return mapFile?.Filename;
            }

            return BuildDisplayName(mapFile, connectedCar);
        }

        /// <summary>
        /// Captures the text between "_swfk_" and ".xml" as SWFK and the three three-digit groups
        /// that follow as SWFK_NO. For example, a name ending "_swfk_abcd.xml.001_002_003.bin"
        /// gives SWFK "abcd" and SWFK_NO "001_002_003"; the ".bin" suffix is optional.
        /// </summary>
        private static readonly Regex SWFK_Regex = new Regex(@"btld_\w{4}\-\d{3}\.\d{3}\.\d{3}_swfl_\w{4}\-\d{3}\.\d{3}\.\d{3}_swfk_(?<SWFK>.*)\.xml.(?<SWFK_NO>\d{3}_\d{3}_\d{3})(\.bin)?$");

        private static string BuildDisplayName(FileDescriptor mapFile, Car connectedCar, bool forExport = false)
        {
            var m = SWFK_Regex.Match(mapFile.Filename);
            if (!m.Success)
            {
                return mapFile.Filename;
            }

            var displayName = new StringBuilder();

            var swfk = m.Groups["SWFK"].Value;
            var swfkNo = m.Groups["SWFK_NO"].Value;
            // "001_002_003" becomes "001.002.003", which is the form searched for in the car's SWE
            // entries and shown in the label, e.g. "SWFK: ABCD\r\n001.002.003".
            swfkNo = swfkNo.Replace("_", ".");
            var mapDisplayName = $"SWFK: {swfk.ToUpper()}\r\n{swfkNo}";

            if (connectedCar != null)
            {
                // A match in the current SWE list or in any backup list counts as the car's own
                // stock map.
                if (connectedCar.EcuMaster.SweList.ContainsSwfk(swfk, swfkNo) || connectedCar.EcuMaster.SweBackupList.Any(s => s.SweList.ContainsSwfk(swfk, swfkNo)))
                {
                    if (forExport)
                    {
                        // The export name is the VIN, an underscore and the unchanged original
                        // file name.
                        displayName.Append(connectedCar.VIN);
                        displayName.Append("_");
                        displayName.Append(mapFile?.Filename);
                        return displayName.ToString();
                    }
                    else
                    {
                        displayName.Append("Connected Car (Stock)");

                        if (!string.IsNullOrWhiteSpace(connectedCar.VIN))
                        {
                            // Only the last seven characters of the VIN are shown; a shorter VIN
                            // is shown whole.
                            displayName.Append($"\r\nVIN: {new string(connectedCar.VIN.TakeLast(7).ToArray())}");
                        }

                        return displayName.ToString();
                    }
                }
                else
                {
                    displayName.Append(mapDisplayName);
                }
            }
            else
            {
                displayName.Append(mapDisplayName);
            }

            return displayName.ToString();
        }

        private static bool ContainsSwfk(this System.Collections.Generic.IEnumerable<string> sweList, string swfk, string swfkNo)
        {
            // Only the SWFK name is upper-cased. An entry matches when it starts with "SWFK" and
            // contains both strings; Contains is case-sensitive, so the dotted number must appear
            // exactly.
            swfk = swfk.ToUpper();
            return sweList.Any(swe => swe.StartsWith("SWFK") && swe.Contains(swfk) && swe.Contains(swfkNo));
        }
    }
}
