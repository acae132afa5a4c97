/*
 * Provides a shared base page that holds a slide-over side menu, a swappable body layout and
 * toolbar flags exposed as bindable properties. The constructor sets the view model as binding
 * context, builds the XAML, reuses one static SideMenuView for all pages and resolves navigation,
 * connectivity and status bar services through weak references. The page copies the checker's
 * connectivity status into CarConnectivity and applies each later change on the main thread.
 * Dispose detaches that handler and disposes child content views that implement IDisposable, while
 * Init clears the shared menu so the next page builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DortaVan.Flasher.Services.Cars.Connectivity;
using DortaVan.Flasher.Services.Models;
using DortaVan.Helpers;
using DortaVan.Models;
using DortaVan.Services;
using DortaVan.ViewModels;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DortaVan.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BasePage : MenuContainerPage, IDisposable
    {
        /// <summary>
        /// Shared by every BasePage instance: the first constructor creates it lazily, and only
        /// Init resets it to null.
        /// </summary>
        private static SideMenuView _sideMenuView;

        /// <summary>
        /// Setting Body swaps the layout placed inside BodyLayout, through OnBodyPropertyChanged.
        /// </summary>
        public static readonly BindableProperty BodyProperty = BindableProperty.Create(
            nameof(Body),
            typeof(Layout<View>),
            typeof(BasePage),
            propertyChanged: OnBodyPropertyChanged);

        public static readonly BindableProperty HasBarBackButtonProperty = BindableProperty.Create(
            nameof(HasBarBackButton),
            typeof(bool),
            typeof(BasePage),
            false);

        public static readonly BindableProperty BarBackButtonVisibleProperty = BindableProperty.Create(
            nameof(BarBackButtonVisible),
            typeof(bool),
            typeof(BasePage),
            true);

        public static readonly BindableProperty BackwardNavigationParameterProperty = BindableProperty.Create(
            nameof(BackwardNavigationParameter),
            typeof(object),
            typeof(BasePage),
            default(object));

        public static readonly BindableProperty CarConnectivityProperty = BindableProperty.Create(
            nameof(CarConnectivity),
            typeof(CarConnectivity),
            typeof(BasePage),
            default(CarConnectivity));

        public static readonly BindableProperty HasMyCarsButtonProperty = BindableProperty.Create(
            nameof(HasMyCarsButton),
            typeof(bool),
            typeof(BasePage),
            true);

        public static readonly BindableProperty HasContextOptionsButtonProperty = BindableProperty.Create(
            nameof(HasContextOptionsButton),
            typeof(bool),
            typeof(BasePage),
            false);

        /// <summary>
        /// Held as weak references, so each use goes through TryGetTarget and is skipped when the
        /// target has been collected.
        /// </summary>
        private readonly WeakReference<INavigationService> _navigationService;
        private readonly WeakReference<ICarConnectivityStatusChecker> _carConnectivityService;
        private readonly WeakReference<StatusBarViewModel> _statusBarViewModel;

        public BasePage(BaseViewModel viewModel, PageType pageType)
        {
            // Set before InitializeComponent so bindings created by the XAML already see the view
            // model.
            BindingContext = viewModel;
            InitializeComponent();
            PageId = pageType;
            // After a call to Init the field is null, so the next page constructed creates and
            // stores a fresh menu.
            SlideMenu = _sideMenuView ?? (_sideMenuView = new SideMenuView());
            _navigationService = new WeakReference<INavigationService>(DependencyResolver.Resolve<INavigationService>());
            _carConnectivityService = new WeakReference<ICarConnectivityStatusChecker>(DependencyResolver.Resolve<ICarConnectivityStatusChecker>());
            _statusBarViewModel = new WeakReference<StatusBarViewModel>(DependencyResolver.Resolve<StatusBarViewModel>());

            // The current status is copied first and the page then subscribes for changes; Dispose
            // removes this same handler.
            if (_carConnectivityService.TryGetTarget(out var carConnectivityStatusChecker))
            {
                CarConnectivity = carConnectivityStatusChecker.Status;
                carConnectivityStatusChecker.StatusChanged += OnCarConnectivityStatusChanged;
            }
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public PageViewModel ViewModel => (PageViewModel)BindingContext;

        /// <summary>
        /// Gets the page identifier.
        /// </summary>
        /// <value>The page identifier.</value>
        public PageType PageId { get; }

        public Layout<View> Body
        {
            get => (Layout<View>)GetValue(BodyProperty);
            set => SetValue(BodyProperty, value);
        }


        /// <summary>
        /// Defaults to false, while BarBackButtonVisible defaults to true; both must be true for
        /// the hardware back button to navigate.
        /// </summary>
        public bool HasBarBackButton
        {
            get => (bool)GetValue(HasBarBackButtonProperty);
            set => SetValue(HasBarBackButtonProperty, value);
        }

        public bool BarBackButtonVisible
        {
            get => (bool)GetValue(BarBackButtonVisibleProperty);
            set => SetValue(BarBackButtonVisibleProperty, value);
        }

        public object BackwardNavigationParameter
        {
            get => GetValue(BackwardNavigationParameterProperty);
            set => SetValue(BackwardNavigationParameterProperty, value);
        }

        public CarConnectivity CarConnectivity
        {
            get => (CarConnectivity)GetValue(CarConnectivityProperty);
            set => SetValue(CarConnectivityProperty, value);
        }

        public bool HasMyCarsButton
        {
            get => (bool)GetValue(HasMyCarsButtonProperty);
            set => SetValue(HasMyCarsButtonProperty, value);
        }

        public bool HasContextOptionsButton
        {
            get => (bool)GetValue(HasContextOptionsButtonProperty);
            set => SetValue(HasContextOptionsButtonProperty, value);
        }

        public void Dispose()
        {
            if (_carConnectivityService.TryGetTarget(out var carConnectivityStatusChecker))
            {
                carConnectivityStatusChecker.StatusChanged -= OnCarConnectivityStatusChanged;
            }

            // Only ContentView children that also implement IDisposable are disposed here.
            var disposableContentViews = VisualTreeHelper.GetChildren<ContentView>(this).OfType<IDisposable>();
            foreach (var disposable in disposableContentViews)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Resets the shared side menu.
        /// </summary>
        public static void Init()
        {
            // Clears the cached menu so every page built afterwards gets a new SideMenuView.
            BasePage._sideMenuView = null;
        }

        protected override bool OnBackButtonPressed()
        {
            // Navigation happens only when the page is not busy, both back flags are true and the
            // navigation service is still alive; the call is started without awaiting it.
            if (!IsBusy && HasBarBackButton && BarBackButtonVisible && _navigationService.TryGetTarget(out var navigation))
            {
                navigation.NavigateToPreviousAsync(null);
            }

            // Returning true in every case tells the platform the press is handled, so its default
            // back behaviour does not run.
            return true;
        }

        private static void OnBodyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var basePage = (BasePage)bindable;
            var bodyLayout = newValue as Layout<View>;

            // The old layout is removed only while it is still a child of BodyLayout. For example,
            // replacing layout A with B removes A and then appends B.
            if (oldValue != null && basePage.BodyLayout.Children.Contains((View)oldValue))
            {
                basePage.BodyLayout.Children.Remove(oldValue as View);
            }

            basePage.BodyLayout.Children.Add(bodyLayout);
        }

        private void OnCarConnectivityStatusChanged(object sender, CarConnectivity e)
        {
            // The event may be raised off the UI thread, so the bindable property is updated on
            // the main thread.
            Device.BeginInvokeOnMainThread(() => CarConnectivity = e);
        }
    }
}
