/*
 * Creates the page, passing a resolver-supplied view model and its page type to the base class.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MaxCoolinDiagnosticsPage
	{
				public MaxCoolinDiagnosticsPage() : base(DependencyResolver.Resolve<MaxCoolinDiagnosticsPageViewModel>(), PageType.MaxCoolinDiagnostics)
		{
			// Builds the compiled XAML controls after the base constructor has run.
			InitializeComponent();
		}
	}
}
