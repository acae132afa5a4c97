using DortaVan.Files;
using DortaVan.Files.Common;
using BrameVex.Core;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingHistoryDetailPage : BasePage
    {
    }
}
