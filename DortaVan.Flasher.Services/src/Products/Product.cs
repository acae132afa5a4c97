/*
 * Converts backend product group DTOs into app-side product groups, each holding a list of
 * products.
 */
using DortaVan.Flasher.Client.Backend.Client.Contract;
using System.Collections.Generic;
using System.Linq;

namespace DortaVan.Flasher.Services.Products
{
    public class Product
    {
        #region Public Properties

        public string Name { get; set; }

        public string ProductSku { get; set; }

        public string PurchaseLink { get; set; }

        public MgProductType ProductType { get; set; }

        #endregion
    }

    public class ProductGroup
    {
        public string Name { get; set; }

        public List<Product> Items { get; set; }

        /// <summary>
        /// A null DTO yields the name "UNKNOWN" with an empty Items list, and a null Products list
        /// also yields an empty list.
        /// </summary>
        public static ProductGroup FromDto(MgProductGroupDto productGroup) =>
            new ProductGroup
            {
                Name = productGroup?.Name ?? "UNKNOWN",
                Items = productGroup
                    ?.Products
                    ?.Select(x => new Product
                    {
                        Name = x.Name,
                        ProductSku = x.ProductSku,
                        ProductType = (MgProductType) System.Enum.Parse(typeof(MgProductType), x.ProductType.ToString(), true),
                        PurchaseLink = x.PurchaseLink
                    })
                    .ToList() ?? new List<Product>()
            };
    }
}
