/*
 * Shows a page built on a resolved view model that, only while visible, listens for
 * "FlashingCarMessageArrived" messages and scrolls its messages list to the item each one carries.
 */
namespace DortaVan.Views
{
    using Helpers;
    using ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashingCarPage : BasePage
    {
        public FlashingCarPage()
            : base(DependencyResolver.Resolve<FlashingCarPageViewModel>(), Models.PageType.FlashingCar)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<object>(this, "FlashingCarMessageArrived", ScrollMessagesListViewToEnd);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Pairs with the subscription in OnAppearing, so hidden pages stop reacting to
            // messages.
            MessagingCenter.Unsubscribe<object>(this, "FlashingCarMessageArrived");
        }

        private void ScrollMessagesListViewToEnd(object arg)
        {
            // The message argument is used directly as the list item to reveal, with animation.
            MessagesListView.ScrollTo(arg, ScrollToPosition.MakeVisible, true);
        }
    }
}
