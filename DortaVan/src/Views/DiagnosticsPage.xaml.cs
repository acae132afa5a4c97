/*
 * Creates the diagnostics page, passing the base page a resolved view model and its page type.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiagnosticsPage
    {
        public DiagnosticsPage() : base(DependencyResolver.Resolve<DiagnosticsPageViewModel>(),
            PageType.Diagnostics)
        {
            // Runs only after the base constructor has received the view model and page type.
            InitializeComponent();
        }
    }
}
