using DortaVan.Services;
using DortaVan.Services.Pcmp;
using DortaVan.Views.Common;
using DortaVan.Views.FlashingCarOptions.UI;
using DortaVan.Custom.CustomElements;
using Syncfusion.SfGauge.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DortaVan.ViewModels.FlashingCarOptions;
using DortaVan.Views.Custom;

namespace DortaVan.Views.FlashingCarOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingCarOptionsPage : BasePage
    {
    }
}
