using DortaVan.ViewModels;
using DortaVan.ViewModels.FlashingCarOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FlashingCarOptionsPage : BasePage
	{
	}
}
