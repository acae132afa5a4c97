/*
 * Builds the antilag diagnostics page, resolving its view model through the dependency resolver
 * and handing it with the page type to the base page.
 */
using DortaVan.ViewModels;
using DortaVan.Models;
using DortaVan.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AntilagDiagnosticsPage : BasePage
	{
		public AntilagDiagnosticsPage() : base(
			DependencyResolver.Resolve<AntilagDiagnosticsPageViewModel>(), PageType.AntilagDiagnostics)
		{
			// Loads the compiled XAML, after the base constructor has received the view model.
			InitializeComponent();
		}
	}
}
