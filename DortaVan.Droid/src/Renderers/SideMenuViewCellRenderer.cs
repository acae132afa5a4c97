/*
 * Builds side-menu cells with the standard view-cell view and then replaces each returned view's
 * background with a drawable resource.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportCell(typeof(DortaVan.Views.Controls.SideMenuViewCell), typeof(DortaVan.Droid.Renderers.SideMenuViewCellRenderer))]

namespace DortaVan.Droid.Renderers
{
    public class SideMenuViewCellRenderer : ViewCellRenderer
    {
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            var cell = base.GetCellCore(item, convertView, parent, context);

            // This runs on every call, so recycled convertView cells also get this background.
            cell.SetBackgroundResource(Resource.Drawable.card_flathalfrefresh_flash);

            return cell;
        }
    }
}
