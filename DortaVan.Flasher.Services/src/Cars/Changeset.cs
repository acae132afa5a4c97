using System.Collections.Generic;
using DortaVan.Flasher.Client.Backend.Client.Contract;
using DortaVan.Flasher.Services.Models;

namespace DortaVan.Flasher.Services.Cars
{
    /// <summary>A map changeset (a stage on top of the stock map) offered for the car.</summary>
    public class Changeset
    {
        public int Id { get; set; }
        public StageType Type { get; set; }
        public string VersionName { get; set; }
        public string VersionNumber { get; set; }
        public string Filename { get; set; }
        public string Md5 { get; set; }
        public string ReleaseNotes { get; set; }
        public string ReleasedAtUtc { get; set; }
        public string PowerLevel { get; set; }
        public bool Opf { get; set; }
        public List<ChangesetPatch> Patches { get; set; }

        public override string ToString() => $"{Id}/{Type}/{VersionNumber}/{Filename}";

        /// <summary>The version number; a changeset without one counts as the newest, "99999.9".</summary>
        public string GetVersionNumberOrNewest() => !string.IsNullOrEmpty(VersionNumber) ? VersionNumber : "99999.9";

        public static Changeset FromDto(ChangesetDto dto)
        {
            return new Changeset
            {
                Id = dto.Id,
                Type = dto.Type.ToStageType(),
                VersionName = dto.VersionName,
                VersionNumber = dto.VersionNumber,
                Filename = dto.Filename,
                Md5 = dto.Md5,
                ReleaseNotes = dto.ReleaseNotes,
                ReleasedAtUtc = dto.ReleasedAtUtc,
                PowerLevel = dto.PowerLevel,
                Opf = dto.Opf,
                Patches = ChangesetPatch.FromDto(dto.Patches),
            };
        }
    }

    /// <summary>A custom map the backend keeps for the car (tuner-made).</summary>
    public class CustomMap
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public string Md5 { get; set; }
        public SweVersion Swfl { get; set; }

        public override string ToString() => $"{Id}/{Filename}";

        public static CustomMap FromDto(CustomMapDto dto)
        {
            return new CustomMap
            {
                Id = dto.Id,
                Filename = dto.Filename,
                Md5 = dto.Md5,
                Swfl = dto.Swfl == null ? null : new SweVersion { Id = dto.Swfl.Id, Major = dto.Swfl.Major, Minor = dto.Swfl.Minor, Patch = dto.Swfl.Patch },
            };
        }
    }

    public static class StageTypeExtensions
    {
        /// <summary>The E30 (ethanol) variants are the same stages.</summary>
        public static StageType ToStageType(this MgMapType type)
        {
            switch (type)
            {
                case MgMapType.STOCK: return StageType.Stock;
                case MgMapType.STAGE1:
                case MgMapType.STAGE1_E30: return StageType.Stage1;
                case MgMapType.STAGE2:
                case MgMapType.STAGE2_E30: return StageType.Stage2;
                case MgMapType.STAGE3:
                case MgMapType.STAGE3_E30: return StageType.Stage3;
                case MgMapType.CUSTOM_STOCK: return StageType.CustomStock;
                case MgMapType.STAGE2_5: return StageType.Stage2_5;
                default: return StageType.None;
            }
        }

        /// <summary>A stage name as stored (e.g. "Stage1"); unknown or empty gives None.</summary>
        public static StageType ToStageType(this string stageType)
        {
            return System.Enum.TryParse<StageType>(stageType, true, out var result) ? result : StageType.None;
        }
    }
}
