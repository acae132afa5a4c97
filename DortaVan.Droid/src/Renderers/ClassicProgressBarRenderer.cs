/*
 * Draws a custom progress bar by painting directly onto the Android canvas in two passes. The
 * first pass fills the whole clip bounds with the base color. The second strokes a dashed
 * horizontal line in the foreground color, from the left edge to a width proportional to Progress.
 * One Paint is created on the first draw and shared by both passes, so each pass resets the
 * paint's style, color, stroke width and path effect before drawing. Changes to progress, colors,
 * half-size mode, width or height call Invalidate, which schedules a fresh OnDraw.
 */
using Android.Content;
using Android.Graphics;
using System;
using System.ComponentModel;
using DortaVan.Droid.Renderers;
using DortaVan.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ClassicProgressBar), typeof(ClassicProgressBarRenderer))]

namespace DortaVan.Droid.Renderers
{
    public class ClassicProgressBarRenderer : ViewRenderer
    {
        private Paint _progressPaint;

        private ClassicProgressBar ClassicProgressBar => (ClassicProgressBar) Element;

        public ClassicProgressBarRenderer(Context context) : base(context)
        {
            // Android view groups skip OnDraw by default; clearing this flag is what lets OnDraw
            // run for this renderer.
            SetWillNotDraw(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Setting the field to null means any later OnDraw builds a new Paint instead of using
            // the disposed one.
            _progressPaint?.Dispose();
            _progressPaint = null;

            base.Dispose(disposing);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (_progressPaint == null)
            {
                _progressPaint = GetProgressPaint();
            }

            DrawBackground(canvas);
            DrawProgress(canvas);
        }

        private RectF GetRect(Canvas canvas)
        {
            var left = 0;
            var top = 0;
            var right = canvas.ClipBounds.Width();
            var bottom = canvas.ClipBounds.Height();
            var rect = new RectF(left, top, right, bottom);

            return rect;
        }

        private Paint GetProgressPaint()
        {
            return new Paint {Flags = PaintFlags.AntiAlias};
        }

        private void DrawBackground(Canvas canvas)
        {
            var rect = GetRect(canvas);
            try
            {
                _progressPaint.SetStyle(Paint.Style.FillAndStroke);
                _progressPaint.Color = ClassicProgressBar.BaseColor.ToAndroid();
                _progressPaint.StrokeWidth = canvas.Height / 2f;
                // Removes the dash effect left on the shared paint by the previous DrawProgress,
                // so the background is drawn solid.
                _progressPaint.SetPathEffect(null);
                canvas.DrawRect(rect, _progressPaint);
            }
            finally
            {
                rect?.Dispose();
            }
        }

        private void DrawProgress(Canvas canvas)
        {
            var progress = (float) ClassicProgressBar.Progress;
            var halfSizeMode = ClassicProgressBar.HalfSizeMode;
            var path = GetProgressPath(canvas, progress);
            try
            {
                _progressPaint.SetStyle(Paint.Style.Stroke);
                _progressPaint.Color = ClassicProgressBar.ForegroundProgressColor.ToAndroid();
                // The stroke is centred on the middle line, so for a height of 24 it is 20 pixels
                // thick and covers most of the bar.
                _progressPaint.StrokeWidth = canvas.Height / 1.2f;
                // These arrays give on and off dash lengths in pixels: 12 on and 4 off in
                // half-size mode, otherwise 6 on and 2 off. The phase of 3 shifts where the
                // pattern starts.
                var interval = halfSizeMode ? new[] { 12f, 4f } : new[] { 6f, 2f };
                _progressPaint.SetPathEffect(new DashPathEffect(interval, 3));
                canvas.DrawPath(path, _progressPaint);
            }
            finally
            {
                path?.Dispose();
            }
        }

        private Path GetProgressPath(Canvas canvas, float progress)
        {
            var halfHeight = canvas.ClipBounds.CenterY();
            var width = canvas.ClipBounds.Width();
            var progressPath = new Path();
            progressPath.MoveTo(0, halfHeight);
            // The control point equals the start point, so the curve is a straight line. With
            // Progress 0.5 and a width of 200, the line ends at x = 100.
            progressPath.QuadTo(0, halfHeight, width * progress, halfHeight);

            return progressPath;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Xamarin.Forms.ProgressBar.ProgressProperty.PropertyName
                   || e.PropertyName == ClassicProgressBar.ForegroundProgressColorProperty.PropertyName
                   || e.PropertyName == ClassicProgressBar.BaseColorProperty.PropertyName
                   || e.PropertyName == ClassicProgressBar.HalfSizeModeProperty.PropertyName)
            {
                Invalidate();
            }

            // A size change alters the clip bounds that the rectangle and path are built from, so
            // the bar must be redrawn.
            if (e.PropertyName == VisualElement.WidthProperty.PropertyName || 
                e.PropertyName == VisualElement.HeightProperty.PropertyName)
            {
                Invalidate();
            }
        }
    }
}
