/*
 * Models a custom code changeset received from the backend. FromDto copies the DTO fields and
 * converts its software version into a UNI_Flash.SweVersion. ToString gives a one-line summary for
 * logs.
 */
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using UNI_Flash;

namespace DortaVan.Flasher.Services.Cars
{
    public class CustomCodeChangeset
    {
        public int Id { get; set; }

        public string Filename { get; set; }

        public string Md5 { get; set; }

        public bool Deprecated { get; set; }

        public List<uint> VinAddresses { get; set; }

        public Dictionary<uint, uint> LabasOffsets { get; set; }

        public string CustomCodeVersion { get; set; }

        public string UserAvailabilityLevel { get; set; }

        public string ReleaseNotes { get; set; }

        public UNI_Flash.SweVersion Swfl { get; set; }

        public string ReleasedAtUtc { get; set; }

        /// <summary>
        /// Example: Id 7, version "2.1", level "Beta" and addresses 100 and 200 give
        /// "7/2.1-Beta/100, 200/", followed by Swfl's own text. Null addresses or a null Swfl leave
        /// that segment empty.
        /// </summary>
        public override string ToString()
        {
            return $"{Id}/{CustomCodeVersion}-{UserAvailabilityLevel}/{string.Join(", ", this.VinAddresses ?? Enumerable.Empty<uint>())}/{Swfl}";
        }
        public static CustomCodeChangeset FromDto(CustomCodeChangesetDto dto)
        {
            return new CustomCodeChangeset
            {
                Id = dto.Id,
                Md5 = dto.Md5,
                Deprecated = dto.Deprecated,
                Filename = dto.Filename,
                VinAddresses = dto.VinAddresses,
                LabasOffsets = dto.LabasOffset,
                CustomCodeVersion = dto.CustomCodeVersion,
                UserAvailabilityLevel = dto.UserAvailabilityLevel,
                ReleaseNotes = dto.ReleaseNotes,
                Swfl = dto.Swfl == null ? null : new UNI_Flash.SweVersion
                {
                    Id = dto.Swfl.Id,
                    Major = (byte) dto.Swfl.Major,
                    Minor = (byte) dto.Swfl.Minor,
                    Patch = (byte) dto.Swfl.Patch.GetValueOrDefault(),
                    SweArt = SweArt.Production,
                    ProcessClass = ProcessClass.ProductionChange
                },
                ReleasedAtUtc = dto.ReleasedAtUtc
            };
        }
    }
}
