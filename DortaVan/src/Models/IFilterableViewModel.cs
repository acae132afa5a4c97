/*
 * Default filter: a case-insensitive substring match on DisplayName, with null treated as empty,
 * so a null or empty search text matches every item.
 */
namespace DortaVan.Models
{
    public interface IFilterableViewModel
    {
        string DisplayName { get; }

        bool Match(string text)
        {
            return (DisplayName?.ToLower() ?? "").Contains(text?.ToLower() ?? "");
        }
    }
}
