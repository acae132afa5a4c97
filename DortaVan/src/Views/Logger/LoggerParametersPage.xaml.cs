/*
 * Xamarin.Forms code-behind page that takes its view model from the dependency resolver and hands
 * it to the base page with the logger-parameters page type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DortaVan.ViewModels.Logger;

namespace DortaVan.Views.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerParametersPage : BasePage
    {
        public LoggerParametersPage() : base(Helpers.DependencyResolver.Resolve<LoggerParametersPageViewModel>(), Models.PageType.LoggerParameters)
        {
            // Builds the controls declared in XAML; the base constructor has already received the
            // view model before this runs.
            InitializeComponent();
        }
    }
}
