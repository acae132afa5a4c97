/*
 * Builds the feedback page by passing a view model from DependencyResolver and the Feedback page
 * type to BasePage, then loading the compiled XAML.
 */
using DortaVan.Behaviors;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : BasePage
    {
        public FeedbackPage()
            : base(DependencyResolver.Resolve<FeedbackPageViewModel>(), PageType.Feedback)
        {
            // This runs after the base constructor, so the view model has already been passed on
            // before the XAML controls are created.
            InitializeComponent();
        }
    }
}
