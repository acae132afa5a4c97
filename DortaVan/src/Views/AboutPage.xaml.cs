/*
 * Builds the About screen, handing a resolved AboutViewModel and PageType.About to the base
 * constructor.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage
    {
	    public AboutPage() : base(DependencyResolver.Resolve<AboutViewModel>(), PageType.About)
	    {
		    // Loads the compiled XAML layout, which runs only after the base constructor has
		    // finished.
		    InitializeComponent();
	    }
    }
}
