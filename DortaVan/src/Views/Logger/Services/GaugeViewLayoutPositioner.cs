/*
 * Positions gauge views on an absolute-layout dashboard, using a grid built from static platform
 * settings. CalculateSize must first run on a measured dashboard, because every cell size and
 * scale comes from the reference dashboard and gauge sizes it stores. Both auto-adjust methods
 * give view models new shapes (position, scale, transparent color) in row-major order and hide the
 * items beyond their limit. Adjust then turns each view model's shape into layout bounds, scale
 * and frame color on its container.
 */
namespace DortaVan.Views.Logger.Services
{
    using System.Collections.Generic;
    using System.Linq;

    using DortaVan.Views.Logger.Controls;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.ViewModels.Logger;
    using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;

    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public class GaugeViewLayoutPositioner
    {
        /// <summary>
        /// True only when there are at least two items and none has been placed yet, meaning each
        /// shape is missing or sits at the origin; a single gauge at (0,0) does not count.
        /// </summary>
        public bool ShouldAutoAdjust(IEnumerable<IShapeHolderViewModel> updated)
        {
            return updated.All(x => x.Shape == null || (x.Shape.X == 0 && x.Shape.Y == 0)) && updated.Count() >= 2;
        }

        public void AutoAdjustByGrid(IEnumerable<IShapeHolderViewModel> items)
        {
            // Fills at most Rows*Columns cells at full scale. For example, on a phone (4 rows, 2
            // columns) five items land at (0,0), (w,0), (0,h), (w,h) and (0,2h), where w and h are
            // the reference gauge size.
            var itemsCount = System.Math.Min(GridAutoLayoutPositionerPlatformSettings.GaugeCountLimit, items.Count());
            var candidates = items.Take(itemsCount).ToList();

            var candidateIndex = 0;
            for (var y = 0; y < GridAutoLayoutPositionerPlatformSettings.Rows; y++)
            {
                for (var x = 0; x < GridAutoLayoutPositionerPlatformSettings.Columns; x++)
                {
                    var shape = new GaugeLogShape { ScaleH = 1, ScaleW = 1, X = GridAutoLayoutPositionerPlatformSettings.RefGaugeWidth * x, Y = GridAutoLayoutPositionerPlatformSettings.RefGaugeHeight * y, Color = Color.Transparent.ToHex() };

                    var item = candidates.ElementAtOrDefault(candidateIndex++);
                    if (item == null)
                    {
                        // Only leaves the inner loop; later rows keep reading past the list and
                        // also get null, so no further shapes are assigned.
                        break;
                    }

                    item.Shape = shape;
                }
            }

            // Items past the limit lose their shape and are hidden, so Adjust will not show them.
            items.Except(candidates).ForEach(x => { x.Shape = null; x.Visible = false; });
        }

        public void AutoAdjustByItems(IEnumerable<IShapeHolderViewModel> items)
        {
            // rows and columns possible to fit
            int columns = GridAutoLayoutPositionerPlatformSettings.Columns, rows = GridAutoLayoutPositionerPlatformSettings.Rows;

            // number of items to process
            var itemsCount = System.Math.Min(GridAutoLayoutPositionerPlatformSettings.FitToLayoutGaugeCountLimit, items.Count());
            var candidates = items.Take(itemsCount).ToList();

            // Lets gauges shrink slightly less than the exact row or column ratio; the Min below
            // still caps scale at 1.
            const double gridChangingCoeff = 1.08;

            // Picks a column and row count whose product is about itemsCount and whose ratio
            // matches the dashboard aspect. With a 400x800 dashboard and 10 items, columns =
            // sqrt(5) ≈ 2.24 and rows ≈ 4.47, which round to 2 and 4.
            var colsOm1 = System.Math.Sqrt(itemsCount * GridAutoLayoutPositionerPlatformSettings.RefDashboardWidth / GridAutoLayoutPositionerPlatformSettings.RefDashboardHeight);
            var rowsOm1 = colsOm1 * GridAutoLayoutPositionerPlatformSettings.RefDashboardHeight / GridAutoLayoutPositionerPlatformSettings.RefDashboardWidth;
            colsOm1 = System.Math.Round(colsOm1, 0);
            rowsOm1 = System.Math.Round(rowsOm1, 0);

            // Rounding can leave too few cells, so rows grow until all items fit; in the example
            // 2x4 = 8 becomes 2x5 = 10.
            while((rowsOm1 * colsOm1) < itemsCount)
            {
                rowsOm1++;
            }

            // Continuing the example on 4x2 settings, scaleH = min(1, 4/5*1.08) = 0.864 and scaleW
            // = min(1, 2/2*1.08) = 1. With zero items the divisor is 0, so the quotient is
            // infinite, the scale clamps to 1, and the loops below do nothing.
            var scaleH = System.Math.Min(1, rows / rowsOm1 * gridChangingCoeff);
            var scaleW = System.Math.Min(1, columns / colsOm1 * gridChangingCoeff);

            // in accordance to the changed scales
            var refGaugeWidth = GridAutoLayoutPositionerPlatformSettings.RefGaugeWidth * scaleW;
            var refGaugeHeight = GridAutoLayoutPositionerPlatformSettings.RefGaugeHeight * scaleH;

            // Shifts every cell up by a quarter and left by three quarters of the size lost to
            // scaling. In the example, gauges 200 high shrink to 172.8, so Y = 172.8*y - 6.8.
            var offsetRefGaugeHeight = (GridAutoLayoutPositionerPlatformSettings.RefGaugeHeight - refGaugeHeight) * 0.25;
            var offsetRefGaugeWidth = (GridAutoLayoutPositionerPlatformSettings.RefGaugeWidth - refGaugeWidth) * 0.75;

            var candidateIndex = 0;
            for (var y = 0; y < rowsOm1; y++)
            {
                for (var x = 0; x < colsOm1; x++)
                {
                    var shape = new GaugeLogShape { ScaleH = scaleH, ScaleW = scaleW, X = refGaugeWidth * x - offsetRefGaugeWidth, Y = refGaugeHeight * y - offsetRefGaugeHeight, Color = Color.Transparent.ToHex() };

                    var item = candidates.ElementAtOrDefault(candidateIndex++);
                    if (item == null)
                    {
                        break;
                    }

                    item.Shape = shape;
                }
            }

            items.Except(candidates).ForEach(x => { x.Shape = null; x.Visible = false;  });
        }

        /// <summary>
        /// Applies a view model's shape to its container. Containers whose context is not a
        /// GaugeItemViewModel, or that have no shape, are hidden.
        /// </summary>
        public void Adjust(GaugeViewContainer container)
        {
            var context = container.BindingContext as GaugeItemViewModel;

            if (context?.Shape == null)
            {
                container.IsVisible = false;
                return;
            }

            container.IsVisible = true;
            var rectangle = GetRectangle(context.Shape);

            // Bounds always use the full reference gauge size; the shape's scale is applied
            // separately through ScaleX and ScaleY.
            AbsoluteLayout.SetLayoutBounds(container, rectangle);
            container.ScaleX = context.Shape.ScaleW;
            container.ScaleY = context.Shape.ScaleH;
            container.FrameColor = !string.IsNullOrEmpty(context.Shape.Color) ? Color.FromHex(context.Shape.Color) : Color.Transparent;

            // A colored frame marks a gauge flagged as overlapping, so it is raised above its
            // siblings.
            if (container.Parent is Layout parent && container.FrameColor != Color.Transparent)
            {
                parent?.RaiseChild(container);
            }
        }

        private Rectangle GetRectangle(GaugeLogShape shape)
        {
            var position = new Point(shape.X, shape.Y);
            var size = new Size(GridAutoLayoutPositionerPlatformSettings.RefGaugeWidth, GridAutoLayoutPositionerPlatformSettings.RefGaugeHeight);
            return new Rectangle(position, size);
        }
    }

    /// <summary>
    /// Static grid settings shared across the process: Rows and Columns come from the device idiom,
    /// and the reference sizes come from CalculateSize.
    /// </summary>
    public class GridAutoLayoutPositionerPlatformSettings
    {
        public static int Rows { get; set; }

        public static int Columns { get; set; }

        public static int GaugeCountLimit => Rows * Columns;

        /// <summary>
        /// Density allowed by AutoAdjustByItems: 2.5 times the grid cells, giving 20 on a phone
        /// (4x2) and 30 on a tablet (4x3).
        /// </summary>
        public static int FitToLayoutGaugeCountLimit => (int)System.Math.Round(GaugeCountLimit * 2.5, 0);

        public static double RefGaugeWidth { get; set; }

        public static double RefGaugeHeight { get; set; }

        public static double RefDashboardWidth { get; set; }

        public static double RefDashboardHeight { get; set; }

        /// <summary>
        /// True once a reference gauge height above 10 has been stored.
        /// </summary>
        public static bool Initialized => RefGaugeHeight > 10;

        static GridAutoLayoutPositionerPlatformSettings()
        {
            Rows = Device.Idiom == TargetIdiom.Tablet ? 4 : 4;
            Columns = Device.Idiom == TargetIdiom.Tablet ? 3 : 2;
        }

        public static void CalculateSize(View layout)
        {
            // Ignores layouts that are not yet measured or are nearly flat, leaving earlier sizes
            // in place. For example, an 800-high, 400-wide phone dashboard gives 200x200 reference
            // gauges.
            if (layout.Height > 10)
            {
                RefDashboardWidth = layout.Width;
                RefDashboardHeight = layout.Height;

                RefGaugeWidth = layout.Width / Columns;
                RefGaugeHeight = layout.Height / Rows;
            }
        }
    }
}
