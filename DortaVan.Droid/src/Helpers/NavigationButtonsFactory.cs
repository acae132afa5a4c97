/*
 * Builds the Android views for a status bar hosted in a RelativeLayout: menu and back buttons
 * pinned left, my-cars and context-options buttons pinned right, and a centered connectivity
 * control made of an icon and a label. Each click resolves StatusBarViewModel at click time and
 * executes the matching command. All image buttons share one touch handler that tints the icon
 * while the finger is down and clears the tint on release or cancel. Views are created with the
 * Android context passed to the constructor.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DortaVan.Helpers;
using DortaVan.Services;
using DortaVan.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;
using RelativeLayout = Android.Widget.RelativeLayout;

namespace DortaVan.Droid.Helpers
{
    public class NavigationButtonsFactory
    {
        private readonly INavigationService navigationService;
        private readonly Context context;

        /// <summary>
        /// Fixed, consecutive view ids, public so code holding the parent layout can locate each
        /// created view by id; they must stay distinct from any other ids in the same view
        /// hierarchy.
        /// </summary>
        public static readonly int MenuButtonId = 6653314;
        public static readonly int BackButtonId = 6653315;
        public static readonly int MyCarsButtonId = 6653316;
        public static readonly int ConnectivityButtonId = 6653317;
        public static readonly int ConnectivityButtonContainerId = 6653318;
        public static readonly int ConnectivityButtonTextId = 6653319;
        public static readonly int ContextOptionsButtonId = 6653320;

        public NavigationButtonsFactory(INavigationService navigationService, Context context)
        {
            this.navigationService = navigationService;
            this.context = context;
        }

        /// <summary>
        /// Returns an image button drawn with the menu icon, sized to its content (-2 is
        /// WrapContent) and aligned to the parent's left edge; the rule only takes effect once the
        /// caller adds it to a RelativeLayout.
        /// </summary>
        public AppCompatImageButton CreateMenuButton()
        {
            var menuButton = new AppCompatImageButton(this.context)
            {
                Id = MenuButtonId
            };
            menuButton.SetScaleType(ImageView.ScaleType.FitXy);
            menuButton.SetBackgroundResource(Resource.Drawable.ic_menu);
            // The view model is resolved inside the handler on each click, so no instance is
            // captured when the button is created.
            menuButton.Click += (s, e) => DependencyResolver.Resolve<StatusBarViewModel>().MenuCommand.Execute(null);
            menuButton.Touch += NavigationButtonsFactory.OnTouch;

            var menuButtonLayoutParams = new RelativeLayout.LayoutParams(-2, -2);
            menuButtonLayoutParams.AddRule(LayoutRules.AlignParentLeft);
            menuButton.LayoutParameters = menuButtonLayoutParams;

            return menuButton;
        }

        /// <summary>
        /// Same construction as the menu button but with the back icon and back command; both align
        /// left, so if both are added to one layout they overlap.
        /// </summary>
        public AppCompatImageButton CreateBackButton()
        {
            var backButton = new AppCompatImageButton(this.context)
            {
                Id = BackButtonId
            };
            backButton.SetScaleType(ImageView.ScaleType.FitXy);
            backButton.SetBackgroundResource(Resource.Drawable.ic_back);
            backButton.Click += (s, e) => DependencyResolver.Resolve<StatusBarViewModel>().BackCommand.Execute(null);
            backButton.Touch += NavigationButtonsFactory.OnTouch;

            var backButtonLayoutParams = new RelativeLayout.LayoutParams(-2, -2);
            backButtonLayoutParams.AddRule(LayoutRules.AlignParentLeft);
            backButton.LayoutParameters = backButtonLayoutParams;

            return backButton;
        }

        /// <summary>
        /// Builds a clickable horizontal container holding the connectivity icon, a 10 dp spacer
        /// and a one-line label, centered in the parent; the icon and label are returned with the
        /// container so the caller can update them later, for example to replace the not-connected
        /// text.
        /// </summary>
        public (LinearLayoutCompat, AppCompatImageButton, AppCompatTextView) CreateConnectivityButton()
        {
            //Create container
            var container = new LinearLayoutCompat(this.context)
            {
                Id = ConnectivityButtonContainerId,
                Clickable = true
            };
            container.SetBackgroundResource(Resource.Drawable.blue_border_background);

            //Add imagebutton
            var connectivityImageButton = new AppCompatImageButton(this.context)
            {
                Id = ConnectivityButtonId,
                LayoutParameters = new LinearLayout.LayoutParams(-2, -2),
                Clickable = false
            };
            connectivityImageButton.SetScaleType(ImageView.ScaleType.FitCenter);
            connectivityImageButton.SetBackgroundResource(Resource.Drawable.ic_connectivity);
            // The extra 15 dp on the left keeps the icon off the container border; the label gets
            // the matching 15 dp on its right.
            connectivityImageButton.SetPadding(15.ToPixels(), 5.ToPixels(), 5.ToPixels(), 5.ToPixels());
            connectivityImageButton.SetAdjustViewBounds(true);
            connectivityImageButton.Touch += NavigationButtonsFactory.OnTouch;
            container.Click += (s, e) => DependencyResolver.Resolve<StatusBarViewModel>().ConnectivityCommand.Execute(null);
            // Touches on the container are forwarded to the shared handler with the icon as
            // sender, so the icon tint follows presses anywhere in the container.
            container.Touch += (s, e) => NavigationButtonsFactory.OnTouch(connectivityImageButton, e);
            container.AddView(connectivityImageButton);

            //Add space
            var space = new Space(this.context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(10.ToPixels(), -2),
            };
            container.AddView(space);

            //Add text
            var connectivityText = new AppCompatTextView(this.context)
            {
                Id = ConnectivityButtonTextId,
                Text = Localization.Resources.AppResources.Car_Connectivity_NotConnected,
                LayoutParameters = new LinearLayoutCompat.LayoutParams(-2, -2)
                {
                    Gravity = GravityFlags.CenterVertical
                }
            };
            connectivityText.SetMaxLines(1);
            connectivityText.SetTextColor(Android.Graphics.Color.White);
            // The resource is stored as OnIdiom<double>; the cast picks the value for the current
            // device idiom, which is then narrowed to float and applied in dp units.
            connectivityText.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)(double)(Xamarin.Forms.OnIdiom<double>)Xamarin.Forms.Application.Current.Resources["NavbarControlEntryFontSize"]);
            connectivityText.TextAlignment = Android.Views.TextAlignment.Center;
            connectivityText.SetBackgroundColor(Android.Graphics.Color.Transparent);
            connectivityText.SetPadding(0.ToPixels(), 0.ToPixels(), 15.ToPixels(), 0.ToPixels());
            container.AddView(connectivityText);

            var containerLayoutParams = new RelativeLayout.LayoutParams(-2, -2);
            containerLayoutParams.AddRule(LayoutRules.CenterInParent);
            container.LayoutParameters = containerLayoutParams;

            return (container, connectivityImageButton, connectivityText);
        }

        /// <summary>
        /// My-cars and context-options buttons both align to the parent's right edge.
        /// </summary>
        public AppCompatImageButton CreateMyCarsButton()
        {
            var myCarsButton = new AppCompatImageButton(this.context)
            {
                Id = MyCarsButtonId
            };
            myCarsButton.SetScaleType(ImageView.ScaleType.FitXy);
            myCarsButton.SetBackgroundResource(Resource.Drawable.ic_my_cars);
            myCarsButton.Click += (s, e) => DependencyResolver.Resolve<StatusBarViewModel>().MyCarsCommand.Execute(null);
            myCarsButton.Touch += NavigationButtonsFactory.OnTouch;

            var myCarsButtonLayoutParams = new RelativeLayout.LayoutParams(-2, -2);
            myCarsButtonLayoutParams.AddRule(LayoutRules.AlignParentRight);
            myCarsButton.LayoutParameters = myCarsButtonLayoutParams;

            return myCarsButton;
        }

        public AppCompatImageButton CreateContextOptionsButton()
        {
            var contextOptionsButton = new AppCompatImageButton(this.context)
            {
                Id = ContextOptionsButtonId
            };
            contextOptionsButton.SetScaleType(ImageView.ScaleType.FitXy);
            contextOptionsButton.SetBackgroundResource(Resource.Drawable.ic_three_stripes);
            contextOptionsButton.Click += (s, e) => DependencyResolver.Resolve<StatusBarViewModel>().ContextOptionsCommand.Execute(null);
            contextOptionsButton.Touch += NavigationButtonsFactory.OnTouch;

            var menuButtonLayoutParams = new RelativeLayout.LayoutParams(-2, -2);
            menuButtonLayoutParams.AddRule(LayoutRules.AlignParentRight);
            contextOptionsButton.LayoutParameters = menuButtonLayoutParams;

            return contextOptionsButton;
        }

        /// <summary>
        /// Highlights the touched image button's background while pressed and removes the tint on
        /// release or cancel; the sender must be an ImageButton, since the cast result is used
        /// directly.
        /// </summary>
        private static void OnTouch(object sender, Android.Views.View.TouchEventArgs e)
        {
            var btn = sender as Android.Widget.ImageButton;
            switch (e.Event.ActionMasked)
            {
                //user pressed down
                case MotionEventActions.Down:
                    // SrcAtop tints only the opaque pixels of the background drawable, so the icon
                    // keeps its shape in the highlight color.
                    btn.Background.SetColorFilter(DortaVan.Helpers.ColorConstants.HighlightColor.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcAtop);
                    btn.Invalidate();
                    break;

                //user released a press on the buttoon
                case MotionEventActions.Up:
                    btn.Background.ClearColorFilter();
                    btn.Invalidate();
                    // If the view no longer reports itself pressed at release, the click is raised
                    // directly with CallOnClick.
                    if (btn.Pressed == false)
                    {
                        btn.CallOnClick();
                    }
                    break;

                //user pressed but then moved away from the button and let go
                //which should cancel the button press
                case MotionEventActions.Cancel:
                    btn.Background.ClearColorFilter();
                    btn.Invalidate();
                    break;

                default:
                    break;
            }

            // Leaving the event unhandled lets the view's own touch processing continue, which is
            // what raises Click for a normal tap.
            e.Handled = false;
        }
    }
}
