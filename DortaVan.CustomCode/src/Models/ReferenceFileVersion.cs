/*
 * Groups the three SWE versions and the A2L number read from a reference file.
 */
namespace DortaVan.CustomCode.Models
{
    public class ReferenceFileVersion
    {
        public SweVersion Btld { get; set; }

        public SweVersion Pst { get; set; }

        public SweVersion Dst { get; set; }

        public string A2L { get; set; }

        /// <summary>
        /// Renders as "BTLD | PST | DST | A2L", each part using its own ToString.
        /// </summary>
        public override string ToString()
        {
            return $"{Btld} | {Pst} | {Dst} | {A2L}";
        }
    }
}
