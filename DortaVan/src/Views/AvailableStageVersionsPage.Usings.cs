using Acr.UserDialogs;
using DortaVan.Flasher.Services.Services;
using DortaVan.Flasher.Services.Services.Query;
using DortaVan.Localization;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvailableStageVersionsPage : BasePage
    {
    }
}
