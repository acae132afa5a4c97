/*
 * Pending page arguments: a text, the next page with its arguments, and the page to use for back
 * navigation.
 */
namespace DortaVan.Models.NavigationArgs
{
    public class PendingPageNavigationArgs
    {
        public PageType NextPage { get; set; }
        public PageType BackPage { get; set; }
        public string Text { get; set; }
        public object NextPageArguments { get; set; }
    }
}
