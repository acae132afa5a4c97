/*
 * Maps a product type to fallback product IDs, and finds the products that a set of ID prefixes
 * does not cover.
 */
using DortaVan.Flasher.Services.Models;
using System.Collections.Generic;

namespace DortaVan.Flasher.Services.FlashCarAllowance
{
    public interface IProductIdResolver
    {
        IEnumerable<string> GetFallbackProductIdForProductType(FlashAllowanceProductType productType);
        IEnumerable<string> GetNotCoveredProducts(IEnumerable<string> prefixes);
    }
}
