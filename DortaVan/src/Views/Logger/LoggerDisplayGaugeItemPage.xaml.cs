/*
 * Xamarin.Forms page that gets its view model from DependencyResolver and passes it, with
 * PageType.LoggerDisplayGaugeItem, to BasePage.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels.Logger;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.Logger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerDisplayGaugeItemPage : BasePage
    {
		public LoggerDisplayGaugeItemPage() : base(DependencyResolver.Resolve<LoggerDisplayGaugeItemPageViewModel>(), PageType.LoggerDisplayGaugeItem)
		{
			// Builds the controls declared in the compiled XAML.
			InitializeComponent();
		}
	}
}
