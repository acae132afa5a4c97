/*
 * Settable data holder describing, for one stage, whether a flash product is bought, can be bought
 * or redeemed, is flashable, and which product SKUs apply.
 */
namespace DortaVan.Flasher.Services.Models
{
    public class FlashAllowanceItem
    {

        public StageType Stage { get; set; }
        public bool IsBought { get; set; }
        public FlashAllowanceProductType ProductType { get; set; }
        public bool CanBuy { get; set; }
        public string[] ProductSkus { get; set; }
        public bool Redeemable { get; set; }
        public bool Flashable { get; set; }

    }
}
