/*
 * Resolves its view model through DependencyResolver and, each time it appears, scrolls to the
 * option row bound to the view model's ScrollTo item. With no ScrollTo item or no matching row,
 * the page stays where it is.
 */
using System.Linq;
using DortaVan.Flasher.Client.Common;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.ViewModels.FlashingCarOptions;
using Newtonsoft.Json.Linq;
using System;
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views.FlashingCarOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingCarOptionsPage : BasePage
    {
        public FlashingCarOptionsPage() : base(DependencyResolver.Resolve<FlashingCarOptionsPageViewModel>(),
            PageType.FlashingCarOptions)
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is FlashingCarOptionsPageViewModel vm && vm.ScrollTo != null)
            {
                // Rows are matched by comparing each row's BindingContext with ScrollTo using ==,
                // and the first match is used.
                var element = VisualTreeHelper
                    .GetChildren<Controls.CustomOptionCheckboxRow>(scrollView)
                    .FirstOrDefault(x => x.BindingContext == vm.ScrollTo);

                if (element != null)
                {
                    // The scroll is animated and centres the row in scrollView.
                    await scrollView.ScrollToAsync(element, ScrollToPosition.Center, true);
                }
            }
        }
    }
}
