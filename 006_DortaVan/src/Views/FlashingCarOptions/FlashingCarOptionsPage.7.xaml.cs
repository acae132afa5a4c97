using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using BrameVex.Core;
using DortaVan.Ecu.Common;
using DortaVan.Ecu.Common.Calibration;
using DortaVan.Files;
using DortaVan.Flasher.Client.Common.Enums;
using DortaVan.Flasher.Client.Common.Extensions;
using DortaVan.Flasher.Client.Shop.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingCarOptionsPage : BasePage
    {
    }
}
