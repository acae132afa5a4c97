/*
 * Resolves a menu item's id to an icon. The bound value is cast to Enum and dispatched on its
 * concrete enum type to one of three lookups, for popups, pages or actions. Each lookup returns a
 * file name, which Convert wraps with ImageSource.FromFile. Ids with no case throw, as do values
 * of any other enum type and every popup id, so a menu entry needs a matching case before it is
 * shown. Several ids share one image.
 */
using DortaVan.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DortaVan.Converters
{
    public class MenuItemIdToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-enum value throws InvalidCastException here. Null passes the cast, matches no
            // pattern and ends in the InvalidOperationException below.
            var menuId = (Enum)value;

            if (menuId is PopupType popupId)
            {
                return ImageSource.FromFile(GetImageByPopupId(popupId));
            }
            else if (menuId is PageType pageId)
            {
                return ImageSource.FromFile(GetImageByPageId(pageId));
            }
            else if (menuId is ActionType actionId)
            {
                return ImageSource.FromFile(GetImageByActionId(actionId));
            }

            throw new InvalidOperationException("Value must be of type PopupType or PageType");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Exit and Support have their own icons. Dealers and CustomTuners share one file, which
        /// PageType.About also uses.
        /// </summary>
        private string GetImageByActionId(ActionType actionId)
        {
            switch (actionId)
            {
                case ActionType.Exit:

                    return "iconexit.png";

                case ActionType.Support:

                    return "icon_manual.png";

                case ActionType.Dealers:
                case ActionType.CustomTuners:

                    return "menudemosmall.png";

                default:

                    throw new NotImplementedException($"There is no image assigned to {actionId} action");
            }
        }

        /// <summary>
        /// CableNotConnected reuses the MyCars icon, and Settings reuses the User icon.
        /// </summary>
        private string GetImageByPageId(PageType pageId)
        {
            switch (pageId)
            {
                case PageType.CableNotConnected:
                case PageType.MyCars:

                    return "menumycarsmall.png";

                case PageType.Diagnostics:

                    return "menudiagnosticssmall.png";

                case PageType.Logger:

                    return "menuloggersmall.png";

                case PageType.About:

                    return "menudemosmall.png";

                case PageType.Feedback:

                    return "icon_faq.png";

                case PageType.User:
                case PageType.Settings:

                    return "menuusersmall.png";

                default:

                    throw new NotImplementedException($"There is no image assigned to {pageId} page");
            }
        }

        /// <summary>
        /// There are no cases here: every popup id throws NotImplementedException.
        /// </summary>
        private string GetImageByPopupId(PopupType popupId)
        {
            throw new NotImplementedException($"There is no image assigned to {popupId} popup");
        }
    }
}
