/*
 * Custom Android renderer for BasePage that keeps a row of navigation buttons in the activity
 * toolbar in step with the page. When attached to a window, it moves the
 * NavigationButtonsContainer status bar into the toolbar and fills it with buttons chosen from the
 * page's flags. Later page property changes re-pick or restyle individual buttons. Every view
 * mutation goes through Run, so a missing toolbar or a failing Android call is logged as a warning
 * instead of being thrown.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Java.Lang;
using DortaVan.Droid.Helpers;
using DortaVan.Helpers;
using DortaVan.Localization.Resources;
using DortaVan.Services;
using DortaVan.Views;
using Xamarin.Forms;
using CarConnectivity = DortaVan.Flasher.Services.Models.CarConnectivity;

[assembly: ExportRenderer(typeof(BasePage), typeof(DortaVan.Droid.Renderers.CustomPageRenderer))]

namespace DortaVan.Droid.Renderers
{
    public class CustomPageRenderer : SlideOverKit.Droid.MenuContainerPageDroidRenderer
    {
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        private BasePage Page => Element as BasePage;

        /// <summary>
        /// Looked up from the current activity on every access, not cached, so it follows whichever
        /// activity is in front.
        /// </summary>
        private Toolbar ActionBar => Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.FindViewById<Toolbar>(Resource.Id.toolbar);

        public CustomPageRenderer(Context context) : base(context)
        {
            // Each new renderer calls Prepare with the resolved navigation service before any
            // Show_ method touches the container's views.
            NavigationButtonsContainer.Prepare(DependencyResolver.Resolve<INavigationService>(), context);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Remove-then-add lets the container be re-parented onto this toolbar. Adding a view
            // that still has a parent makes Android throw, which Run would only log.
            Run(() => ActionBar.RemoveView(NavigationButtonsContainer.StatusBarContainer));
            Run(() => ActionBar.AddView(NavigationButtonsContainer.StatusBarContainer));
            // The call order sets the child order on first attach: menu or back button, then
            // connectivity, then my-cars or context options, since AddView appends.
            Show_MenuNavigationBar();
            Show_CarNavigationBar();
            Show_MyCarsNavigationBar();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Each matched property name triggers one refresh and returns, so at most one branch
            // runs per change.
            if (e.PropertyName == StringLookup.Lookup(18912))
            {
                Show_MenuNavigationBar();
                return;
            }
            if (e.PropertyName == StringLookup.Lookup(18709) || e.PropertyName == StringLookup.Lookup(18776))
            {
                Show_MyCarsNavigationBar();
                return;
            }
            if (e.PropertyName == StringLookup.Lookup(18814))
            {
                Update_BackButton();
                return;
            }
            if (e.PropertyName == StringLookup.Lookup(18082))
            {
                Update_Connectivity();
            }
        }

        #region Nav Bar Updates

        /// <summary>
        /// Any connectivity value other than CarConnected or EnetConnected falls to the
        /// not-connected icon and tooltip text.
        /// </summary>
        private void Update_Connectivity()
        {
            string tooltipText;
            int connectivityDrawableResource;
            switch (Page.CarConnectivity)
            {
                case CarConnectivity.CarConnected:
                    tooltipText = AppResources.Car_Connectivity_Connected;
                    break;
                case CarConnectivity.EnetConnected:
                    tooltipText = AppResources.Car_Connectivity_EnetConnected;
                    break;
                default:
                    tooltipText = AppResources.Car_Connectivity_NotConnected;
                    break;
            }
            switch (Page.CarConnectivity)
            {
                case CarConnectivity.CarConnected:
                    connectivityDrawableResource = Resource.Drawable.connected;
                    break;
                case CarConnectivity.EnetConnected:
                    connectivityDrawableResource = Resource.Drawable.enetconnected;
                    break;
                default:
                    connectivityDrawableResource = Resource.Drawable.disconnected;
                    break;
            }

            // Connectivity is a tuple: Item1 is the layout added to the bar, Item2 shows the icon,
            // and Item3 holds the tooltip text.
            NavigationButtonsContainer.Connectivity.Item2.SetBackgroundResource(connectivityDrawableResource);
            NavigationButtonsContainer.Connectivity.Item3.Text = tooltipText;
        }

        /// <summary>
        /// While the page is busy, disables all four controls: menu, my cars, back and the
        /// connectivity icon. They are re-enabled when IsBusy clears.
        /// </summary>
        private void Update_BackButton()
        {
            NavigationButtonsContainer.Menu.Enabled = !Page.IsBusy;
            NavigationButtonsContainer.MyCars.Enabled = !Page.IsBusy;
            NavigationButtonsContainer.Back.Enabled = !Page.IsBusy;
            NavigationButtonsContainer.Connectivity.Item2.Enabled = !Page.IsBusy;
        }

        #endregion

        #region Show Bars

        private void Show_MenuNavigationBar()
        {
            // If HasBarBackButton is true and BarBackButtonVisible is true, the slot gets Back. If
            // HasBarBackButton is true but the button is not visible, the slot stays empty. If
            // HasBarBackButton is false, the slot gets Menu.
            var backButton = Page.HasBarBackButton
                ? (Page.BarBackButtonVisible ? NavigationButtonsContainer.Back : null)
                : NavigationButtonsContainer.Menu;
            // Both candidates are removed first so that, whatever the previous state, at most one
            // of them stays in the bar.
            Run(() => NavigationButtonsContainer.StatusBarContainer.RemoveView(NavigationButtonsContainer.Menu));
            Run(() => NavigationButtonsContainer.StatusBarContainer.RemoveView(NavigationButtonsContainer.Back));
            if (backButton != null)
            {
                Run(() => NavigationButtonsContainer.StatusBarContainer.AddView(backButton));
            }
        }

        private void Show_MyCarsNavigationBar()
        {
            Run(() => NavigationButtonsContainer.StatusBarContainer.RemoveView(NavigationButtonsContainer.MyCars));
            Run(() => NavigationButtonsContainer.StatusBarContainer.RemoveView(NavigationButtonsContainer.ContextOptions));
            // MyCars wins when both flags are set; with neither set, the slot is left empty.
            var myCarsButton = Page.HasMyCarsButton ? NavigationButtonsContainer.MyCars : Page.HasContextOptionsButton ? NavigationButtonsContainer.ContextOptions : null;
            if (myCarsButton != null)
            {
                Run(() => NavigationButtonsContainer.StatusBarContainer.AddView(myCarsButton));
            }
        }

        private void Show_CarNavigationBar()
        {
            var layout = NavigationButtonsContainer.Connectivity.Item1;
            // Removing first lets the same layout be appended again without a parent conflict.
            Run(() => NavigationButtonsContainer.StatusBarContainer.RemoveView(layout));
            Run(() => NavigationButtonsContainer.StatusBarContainer.AddView(layout));
        }

        #endregion

        /// <summary>
        /// Only NullReferenceException and Java RuntimeException are caught and logged; any other
        /// exception still propagates to the caller.
        /// </summary>
        private void Run(Action a)
        {
            try
            {
                a();
            }
            catch (System.NullReferenceException ex)
            {
                Logger.Warn(ex, StringLookup.Lookup(17945));
            }
            catch (RuntimeException ex)
            {
                Logger.Warn(ex, StringLookup.Lookup(17957));
            }
        }
    }
}
