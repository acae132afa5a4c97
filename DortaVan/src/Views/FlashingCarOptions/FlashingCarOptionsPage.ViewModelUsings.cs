using DortaVan.ViewModels;
using DortaVan.ViewModels.FlashingCarOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
	public partial class FlashingCarOptionsPage : BasePage
	{
	}
}
