/*
 * Builds the gauge item options page: it resolves its view model from the dependency resolver and
 * hands it, with its page type, to the base constructor.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChooseGaugeItemOptionsPage
    {
        public ChooseGaugeItemOptionsPage() : base(DependencyResolver.Resolve<ChooseGaugeItemOptionsPageViewModel>(),
            PageType.ChooseGaugeItemOptions)
        {
            // Loads the compiled XAML only after the base constructor has received the view model.
            InitializeComponent();
        }
    }
}
