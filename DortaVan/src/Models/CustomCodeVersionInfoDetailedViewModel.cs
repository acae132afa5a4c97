/*
 * Carries the release notes of one custom code version, set once at construction.
 */
namespace DortaVan.Models
{
    public class CustomCodeVersionInfoDetailedViewModel
    {
        public string ReleaseNotes { get; }

        public CustomCodeVersionInfoDetailedViewModel(string releaseNotes)
        {
            ReleaseNotes = releaseNotes;
        }
    }
}
