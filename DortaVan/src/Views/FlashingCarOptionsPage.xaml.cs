/*
 * Pairs the flashing car options page with a container-resolved view model and its page type,
 * handed to BasePage.
 */
using DortaVan.Helpers;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FlashingCarOptionsPage : BasePage
{
	public FlashingCarOptionsPage() : base(DependencyResolver.Resolve<FlashingCarOptionsPageViewModel>(), Models.PageType.FlashingCarOptions)
	{
		// Builds the compiled XAML; elements declared there stay unset until this runs.
		InitializeComponent();
	}
}
