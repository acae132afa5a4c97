using System.Collections.Generic;

namespace DortaVan.Flasher.Client.Shop.Contract
{
    public class GetOrderItemsToRedeemResponseV2
    {
        public List<RedeemableOrderItemsDto> Items { get; set; }
    }
}
