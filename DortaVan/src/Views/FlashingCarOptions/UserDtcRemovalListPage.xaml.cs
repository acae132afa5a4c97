/*
 * Code-behind for a Xamarin.Forms page that resolves its view model and passes it, with a
 * page-type value, to BasePage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DortaVan.ViewModels.FlashingCarOptions;
using DortaVan.Helpers;
using DortaVan.Models;

namespace DortaVan.Views.FlashingCarOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserDtcRemovalListPage : BasePage
    {
       public UserDtcRemovalListPage() : base(DependencyResolver.Resolve<UserDtcRemovalListPageViewModel>(), PageType.UserDtcRemovalList)
       {
           // Builds the compiled XAML; this runs after the base constructor has received the view
           // model.
           InitializeComponent();
       }
   }
}
