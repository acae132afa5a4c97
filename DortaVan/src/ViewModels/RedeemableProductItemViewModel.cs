/*
 * Holds a product type label and a quantity, both set once in the constructor and read-only
 * afterward.
 */
namespace DortaVan.ViewModels
{
    public class RedeemableProductItemViewModel : BaseViewModel
    {
        public string ProductTypeText { get ; }

        public int Quantity { get ; }

        public RedeemableProductItemViewModel(string productTypeText, int quantity)
        {
            ProductTypeText = productTypeText;
            Quantity = quantity;
        }
    }
}
