using Xamarin.Forms.Xaml;

namespace DortaVan.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StageVersionsPage : BasePage
{
    public StageVersionsPage()
    {
        // Named controls from the markup stay null until this runs.
        InitializeComponent();
    }
}
