/*
 * Exposes a product's name and a command that opens its purchase link. The link is read once in
 * the constructor, while Name reads the product each time.
 */
using DortaVan.Flasher.Services.Products;
using DortaVan.ViewModels;

namespace DortaVan.Models
{
    public class ProductLinkViewModel
    {
        private readonly Product _product;
        public string Name => _product.Name;
        public System.Windows.Input.ICommand OpenLinkCommand { get; }

        public ProductLinkViewModel(Product product)
        {
            _product = product;
            OpenLinkCommand = new LinkCommand(product.PurchaseLink);
        }
    }
}
