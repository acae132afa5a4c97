/*
 * Resolves its view model from the container and, each time the page is attached to a parent,
 * builds content from an item template held by that view model into DisplayWrapper; it empties
 * DisplayWrapper when the page is detached or has no binding context.
 */
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels.FlashingCarOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingCarOptionsItemPage : BasePage
    {
        public FlashingCarOptionsItemPage() : base(DependencyResolver.Resolve<FlashingCarOptionsItemPageViewModel>(), PageType.FlashingCarOptionsItem) => InitializeComponent();

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (BindingContext == null || Parent == null)
            {
                DisplayWrapper.Children.Clear();
                return;
            }

            if (BindingContext is FlashingCarOptionsItemPageViewModel viewModel)
            {
                if (viewModel.ViewModel?.ItemTemplate != null)
                {
                    var stackLayout = viewModel.ViewModel.ItemTemplate.CreateContent() as StackLayout;
                    // The template content binds to the item template's own view model, not to the
                    // page's binding context.
                    stackLayout.BindingContext = viewModel.ViewModel.ItemTemplateViewModel;
                    DisplayWrapper.Children.Add(stackLayout);
                }
            }
        }
    }
}
