namespace DortaVan.Droid
{
    // The designer's layout, drawable, raw and id entries the code looks up (the three connectivity drawables and the
    // toolbar id keep the aapt values CustomPageRenderer uses); the files are under ../Resources.
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int blue_border_background = 2131165268;
            public const int card_flathalfrefresh_flash = 2131165269;
            public const int ic_back = 2131165300;
            public const int ic_connectivity = 2131165301;
            public const int ic_menu = 2131165302;
            public const int ic_my_cars = 2131165303;
            public const int ic_three_stripes = 2131165304;
            public const int disconnected = 2131165373;
            public const int connected = 2131165374;
            public const int enetconnected = 2131165375;
        }

        public partial class Id
        {
            public const int toolbar = 2131231291;
        }

        public partial class Layout
        {
            public const int tabs = 2131427328;
            public const int toolbar = 2131427329;
        }

        public partial class Raw
        {
            public const int notification_alert = 2131820544;
        }
    }
}
