using Xamarin.Forms.Xaml;

namespace DortaVan.Views;

public partial class StageVersionsPage : BasePage
{
}
