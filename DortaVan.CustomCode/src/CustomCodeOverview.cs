/*
 * Read-only summary of one custom code release: its id, release notes, and release timestamp text,
 * as returned by the resolver's listing methods.
 */
using DortaVan.CustomCode.Storage.Changesets;

namespace DortaVan.CustomCode
{
    public class CustomCodeOverview
    {
        public CustomCodeId Version { get; }

        public string ReleaseNotes { get; }

        public string ReleasedAtUtc { get; }

        public CustomCodeOverview(CustomCodeId version, string releaseNotes, string releasedAtUtc)
        {
            Version = version;
            ReleaseNotes = releaseNotes;
            ReleasedAtUtc = releasedAtUtc;
        }
    }
}
