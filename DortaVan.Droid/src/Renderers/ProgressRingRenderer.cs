/*
 * Draws a ProgressRing as concentric arcs: a full border circle, a smaller full base ring, and a
 * dashed progress arc over the base that sweeps clockwise from the top. One lazily created Paint
 * is reused and restyled before each arc. The square bounds are recomputed on every draw from the
 * canvas clip bounds. Changes to progress, ring thickness, the three colours, width or height
 * invalidate the view so OnDraw runs again.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using DortaVan.Droid.Helpers;
using DortaVan.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ProgressRingView = DortaVan.Views.Controls.ProgressRing;

[assembly: ExportRenderer(typeof(ProgressRingView), typeof(DortaVan.Droid.Renderers.ProgressRingRenderer))]

namespace DortaVan.Droid.Renderers
{

    public class ProgressRingRenderer : ViewRenderer
    {
        private ProgressRingView Element => (ProgressRingView)base.Element;
        private Paint _paint;
        private RectF _oval;

        public ProgressRingRenderer(Context context) : base(context)
        {
            // View groups skip OnDraw by default, so without this the ring would never be painted.
            SetWillNotDraw(false);

        }

        /// <summary>
        /// Nulling the paint lets a later OnDraw recreate it rather than use a disposed object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _paint?.Dispose();
            _paint = null;

            _oval?.Dispose();
            _oval = null;

            base.Dispose(disposing);
        }

        protected override void OnDraw(Canvas canvas)
        {

            if (_paint == null)
            {
                _paint = CreateArcPaint();
            }

            // Insetting by the stroke width keeps the centred stroke inside the clip. For example,
            // a 200 px clip with a 4 px border gives a 196 px square from 2 to 198, and the stroke
            // spans 0 to 200.
            _oval = UpdateArcBounds(canvas, Element.BorderThickness.ToPixels());
            DrawBorder(canvas);

            // The extra 16 is added before pixel conversion, so a thickness of 10 insets by the
            // pixel value of 26, leaving a gap inside the border.
            _oval = UpdateArcBounds(canvas, (Element.RingThickness + 16).ToPixels());
            DrawBackground(canvas);
            DrawProgress(canvas);
        }

        private RectF UpdateArcBounds(Canvas canvas, float thickness)
        {
            // Using the smaller side keeps the arc circular in a non-square view.
            float offset = Math.Min(canvas.ClipBounds.Width(), canvas.ClipBounds.Height()) - thickness;

            float X, Y;
            Y = canvas.ClipBounds.CenterY() - offset / 2;
            X = canvas.ClipBounds.CenterX() - offset / 2;

            return new RectF(X, Y, X + offset, Y + offset);
        }

        private Paint CreateArcPaint()
        {
            var paint = new Paint { Flags = PaintFlags.AntiAlias };

            paint.SetStyle(Paint.Style.Stroke);

            return paint;
        }

        private void DrawBorder(Canvas canvas)
        {
            _paint.Color = Element.BorderColor.ToAndroid();
            // The shared paint still carries the dash effect from the previous frame's progress
            // arc.
            _paint.SetPathEffect(null);
            _paint.StrokeWidth = Element.BorderThickness.ToPixels();

            // A start angle of 270 is the top of the circle, and false draws no lines to the
            // centre.
            canvas.DrawArc(_oval, 270, 360, false, _paint);
        }

        private void DrawBackground(Canvas canvas)
        {
            _paint.Color = Element.RingBaseColor.ToAndroid();
            _paint.SetPathEffect(null);
            _paint.StrokeWidth = Element.RingThickness.ToPixels();

            canvas.DrawArc(_oval, 270, 360, false, _paint);
        }

        private void DrawProgress(Canvas canvas)
        {
            // Treated as a fraction, so 0.25 sweeps 90 degrees from the top to the right.
            var progress = (float)Element.Progress;

            _paint.Color = Element.RingProgressColor.ToAndroid();
            // Draws 6 px dashes with 2 px gaps, with the pattern shifted by 3 px.
            _paint.SetPathEffect(new DashPathEffect(new float[] { 6, 2 }, 3));
            _paint.StrokeWidth = Element.RingThickness.ToPixels();

            canvas.DrawArc(_oval, 270, 360 * progress, false, _paint);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ProgressRingView.ProgressProperty.PropertyName ||
                e.PropertyName == ProgressRingView.RingThicknessProperty.PropertyName ||
                e.PropertyName == ProgressRingView.RingBaseColorProperty.PropertyName ||
                e.PropertyName == ProgressRingView.RingProgressColorProperty.PropertyName ||
                e.PropertyName == ProgressRingView.BorderColorProperty.PropertyName)
            {
                Invalidate();
            }

            // A size change alters the clip bounds that the arc squares are derived from.
            if (e.PropertyName == VisualElement.WidthProperty.PropertyName ||
                e.PropertyName == VisualElement.HeightProperty.PropertyName)
            {
                Invalidate();
            }
        }
    }
}
