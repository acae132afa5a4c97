using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using DortaVan.Ecu.Common;
using DortaVan.Files;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    public partial class FlashingCarOptionsPage : BasePage
    {
    }
}
