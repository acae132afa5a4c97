/*
 * Builds the car page from its resolved view model and shows a scroll indicator only while content
 * remains below the visible area.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyCarPage : BasePage
{
    public MyCarPage() : base(DependencyResolver.Resolve<MyCarPageViewModel>(), PageType.MyCar)
    {
        InitializeComponent();
        // Stays hidden until a scroll event reports content below the view.
        ScrollIndicator.IsVisible = false;
    }

    private void OnScrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
    {
        var myCarScrollView = sender as Xamarin.Forms.ScrollView;
        // Hides within 30 units of the bottom: with content 1000 and view 600, hidden once ScrollY
        // reaches 370.
        if (myCarScrollView.ContentSize.Height - myCarScrollView.Height <= e.ScrollY + 30)
        {
            ScrollIndicator.IsVisible = false;
            return;
        }

        ScrollIndicator.IsVisible = true;
    }
}
