using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DortaVan.Helpers
{
    /// <summary>
    /// Walks the element tree below an element.
    /// </summary>
    public static class VisualTreeHelper
    {
        /// <summary>Every descendant of the element that is a T, depth first.</summary>
        public static IEnumerable<T> GetChildren<T>(Element element) where T : Element
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                if (child is T match)
                    yield return match;
                foreach (var descendant in GetChildren<T>(child))
                    yield return descendant;
            }
        }
    }
}
