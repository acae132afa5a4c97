using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Shop.Contract
{
    /// <summary>
    /// UserConsumers lists the user's cars (VIN) with the product ids they already hold.
    /// </summary>
    public class GetOrderItemsToRedeemRequestV2
    {
        public RequestContextDto Context { get; set; }

        public List<UserConsumerDto> UserConsumers { get; set; }
    }
}
