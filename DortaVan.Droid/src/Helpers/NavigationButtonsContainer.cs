/*
 * Builds one shared set of navigation widgets and exposes them as static properties: a status bar
 * container plus five buttons, all made by a single factory. Init must run before Prepare, since
 * Prepare returns early otherwise. A build then closes that gate again, so each Init allows
 * exactly one rebuild and later Prepare calls keep the existing instances.
 */
using Android.Content;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DortaVan.Services;

namespace DortaVan.Droid.Helpers
{
    public class NavigationButtonsContainer
    {
        /// <summary>
        /// Init opens this gate and a completed Prepare closes it.
        /// </summary>
        private static bool _initialized = false;

        public static RelativeLayout StatusBarContainer { get; private set; }
        public static AppCompatImageButton Menu { get; private set; }
        public static AppCompatImageButton Back { get; private set; }
        public static AppCompatImageButton MyCars { get; private set; }
        public static AppCompatImageButton ContextOptions { get; private set; }
        public static (LinearLayoutCompat container, AppCompatImageButton button, AppCompatTextView textview) Connectivity { get; private set; }

        public static void Init()
        {
            _initialized = true;
        }

        public static void Prepare(INavigationService navigationService, Context context)
        {
            if (!_initialized)
                return;

            // Fills the parent's width and takes only the height its content needs.
            StatusBarContainer = new RelativeLayout(context) { LayoutParameters = new LinearLayoutCompat.LayoutParams(LinearLayoutCompat.LayoutParams.MatchParent, LinearLayoutCompat.LayoutParams.WrapContent) };
            

            // All buttons come from one factory that shares the same navigation service and
            // context.
            var creator = new NavigationButtonsFactory(navigationService, context);
            Menu = creator.CreateMenuButton();
            Back = creator.CreateBackButton();
            MyCars = creator.CreateMyCarsButton();
            Connectivity = creator.CreateConnectivityButton();
            ContextOptions = creator.CreateContextOptionsButton();

            // Closing the gate here makes later Prepare calls no-ops until Init is called again.
            _initialized = false;
        }
    }
}
