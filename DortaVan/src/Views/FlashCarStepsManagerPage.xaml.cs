/*
 * Code-behind page that passes a resolved view model and its page type to the base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DortaVan.Helpers;

namespace DortaVan.Views
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FlashCarStepsManagerPage : BasePage
	{
		public FlashCarStepsManagerPage():base(DependencyResolver.Resolve<ViewModels.FlashCarStepsManagerPageViewModel>(), Models.PageType.FlashCarStepsManager)
		{
			// This runs after the base constructor, so the view model is already handed over
			// before the XAML content is built.
			InitializeComponent();
		}
	}
}
