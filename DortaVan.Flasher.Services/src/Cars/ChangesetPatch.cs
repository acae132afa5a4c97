/*
 * Holds one changeset patch in app form. FromDto copies every field of each backend DTO into a new
 * instance and keeps the list order.
 */
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Client.Backend.Client.Contract;

namespace DortaVan.Flasher.Services.Cars
{
    public class ChangesetPatch
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public string MD5 { get; set; }
        public string ReleaseNotes { get; set; }
        public string ReleasedAtUtc { get; set; }
        public int PatchNumber { get; set; }

        public static List<ChangesetPatch> FromDto(List<ChangesetPatchDto> patches)
        {
            // A null DTO list gives an empty list instead of null, so callers can enumerate the
            // result directly.
            return patches?.Select(x => new ChangesetPatch()
            {
                Id = x.Id,
                Filename = x.Filename,
                MD5 = x.MD5,
                ReleasedAtUtc = x.ReleasedAtUtc,
                ReleaseNotes = x.ReleaseNotes,
                PatchNumber = x.PatchNumber
            })?.ToList() ?? new List<ChangesetPatch>();
        }
    }
}
