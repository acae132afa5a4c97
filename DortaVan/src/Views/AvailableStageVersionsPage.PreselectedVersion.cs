/*
 * Builds the page from its compiled XAML, then binds it to a view model given the page and the
 * preselected version name.
 */
using Xamarin.Forms.Xaml;

namespace DortaVan.Views 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvailableStageVersionsPage : BasePage
    {
        public AvailableStageVersionsPage(string preselectedVersionName)
        {
            InitializeComponent();
            BindingContext = new AvailableStageVersionsViewModel(this, preselectedVersionName);
        }
    }
}
