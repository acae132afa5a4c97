/*
 * Page that gives the base page a resolved view model and its PageType, then builds its compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetAdaptationPage : BasePage
    {
        public ResetAdaptationPage() 
            : base(
                    DependencyResolver.Resolve<ResetAdaptationPageViewModel>(),
                    PageType.ResetAdaptation
            )
        {
            // Runs after the base constructor has already received the view model.
            InitializeComponent();
        }
    }
}
