using DortaVan.Localization.Resources;

namespace DortaVan.Flasher.Services.Models
{
    public static class FlashAllowanceProductTypeExtensions
    {
        /// <summary>The product's name as the shop pages show it.</summary>
        public static string GetLocalizedString(this FlashAllowanceProductType productType)
        {
            return productType switch
            {
                FlashAllowanceProductType.Flasher => AppResources.ProductType_Flasher,
                FlashAllowanceProductType.OtsStage1 => AppResources.Stage_Stage1,
                FlashAllowanceProductType.OtsStage2 => AppResources.Stage_Stage2,
                FlashAllowanceProductType.OtsStage2_5 => AppResources.Stage_Stage2_5,
                FlashAllowanceProductType.OtsStage3 => AppResources.Stage_Stage3,
                FlashAllowanceProductType.OtsBundle => AppResources.ProductType_OtsMapBundle,
                FlashAllowanceProductType.Logger => AppResources.Stage_Logger,
                FlashAllowanceProductType.Stock => AppResources.Stage_Stock,
                FlashAllowanceProductType.CustomMap => AppResources.Stage_CustomMap,
                FlashAllowanceProductType.Ultimate => AppResources.ProductType_Ultimate,
                _ => productType.ToString()
            };
        }
    }
}
