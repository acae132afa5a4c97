using System;
using System.Reflection;

namespace DortaVan.Models
{
    public static class PageTypeExtensions
    {
        /// <summary>
        /// Reads one setting of the page's [CustomNavigation] attribute; default when the page has none.
        /// </summary>
        public static T GetCustomNavigationAttributeValue<T>(this PageType pageType, Func<CustomNavigationAttribute, T> selector)
        {
            var attribute = typeof(PageType).GetField(pageType.ToString())?.GetCustomAttribute<CustomNavigationAttribute>();
            return attribute == null ? default : selector(attribute);
        }
    }
}
