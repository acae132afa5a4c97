using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// Bought units of one product; an empty VIN means the product is not bound to a car.
    /// </summary>
    public class RedeemableOrderItemsDto
    {
        public string VIN { get; set; }

        public string ProductSKU { get; set; }

        public string ProductName { get; set; }

        public List<OrderItemReferenceDto> OrderItemReferences { get; set; }
    }
}
