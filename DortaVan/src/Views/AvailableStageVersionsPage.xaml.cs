/*
 * Page shell whose view model comes from the dependency resolver and whose layout is compiled
 * XAML.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AvailableStageVersionsPage : BasePage {
		/// <summary>
		/// The base constructor receives the view model and page type before InitializeComponent
		/// loads the XAML.
		/// </summary>
		public AvailableStageVersionsPage() : base(DependencyResolver.Resolve<AvailableStageVersionsPageViewModel>(),
			PageType.AvailableStageVersions) => InitializeComponent();
	}
}
