/*
 * Holds a stock map record from the backend: its id, file name, checksum, release time, engine,
 * power level and three SWE versions. FromDto copies a StockMapDto field by field into new
 * StockMap and SweVersion objects. Exists checks for the file in the maps directory, and
 * PowerBetween reads the power from the leading digits of PowerLevel.
 */
using System.IO;
using System.Linq;
using DortaVan.Files;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Services.Cars
{
    public class StockMap
    {
        public int Id { get; set; }

        public string Filename { get; set; }

        public string Md5 { get; set; }

        public string ReleasedAtUtc { get; set; }

        public string Engine { get; set; }

        public SweVersion Btld { get; set; }

        public SweVersion Swfl { get; set; }

        public SweVersion Swfk { get; set; }

        /// <summary>The engine power as the backend names it, e.g. "250KW".</summary>
        public string PowerLevel { get; set; }

        /// <summary>
        /// True when the power in kW lies strictly between min and max; false when it is not known.
        /// </summary>
        public bool PowerBetween(int min, int max)
        {
            // Only the leading digits are used: "250KW" gives "250", so PowerBetween(200, 300) is
            // true but PowerBetween(250, 300) is false. A null level, a level with no leading
            // digits, or a number too big for int all fail TryParse and give false.
            var digits = new string((PowerLevel ?? "").TakeWhile(char.IsDigit).ToArray());
            return int.TryParse(digits, out var kw) && kw > min && kw < max;
        }

        public bool Exists(IDirectoryPathFactory directoryPathFactory)
        {
            // Looks for the file by its Filename directly inside the maps directory.
            return File.Exists(Path.Combine(directoryPathFactory.GetMapsPath(), Filename));
        }

        public override string ToString()
        {
            // Gives "Id/Md5/Filename" for log output.
            return $"{Id}/{Md5}/{Filename}";
        }

        public static StockMap FromDto(StockMapDto dto)
        {
            // A null DTO gives null. The nested Btld, Swfl and Swfk objects are read without a
            // null check, so each must be present.
            if (dto == null)
            {
                return null;
            }

            return new StockMap
            {
                Id = dto.Id,
                Filename = dto.Filename,
                Md5 = dto.Md5,
                ReleasedAtUtc = dto.ReleasedAtUtc,
                Engine = dto.Engine,
                PowerLevel = dto.PowerLevel,
                Btld = new SweVersion
                {
                    Id = dto.Btld.Id,
                    Major = dto.Btld.Major,
                    Minor = dto.Btld.Minor,
                    Patch = dto.Btld.Patch
                },
                Swfl = new SweVersion
                {
                    Id = dto.Swfl.Id,
                    Major = dto.Swfl.Major,
                    Minor = dto.Swfl.Minor,
                    Patch = dto.Swfl.Patch,
                },
                Swfk = new SweVersion
                {
                    Id = dto.Swfk.Id,
                    Major = dto.Swfk.Major,
                    Minor = dto.Swfk.Minor,
                    Patch = dto.Swfk.Patch
                }
            };
        }
    }

    /// <summary>
    /// One SWE version: an id with major and minor numbers, and a patch number that may be null.
    /// </summary>
    public class SweVersion
    {
        public string Id { get; set; }

        public short Major { get; set; }

        public short Minor { get; set; }

        public short? Patch { get; set; }
    }
}
