using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    public partial class FlashingHistoryDetailPage : BasePage
    {
    }
}
