// Stand-in for Mono.Android's Android.Graphics (+ .Drawables), drawn with Skia as Android itself draws.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public static Color White => new Color(255, 255, 255, 255);

        public static Color Transparent => new Color(0, 0, 0, 0);

        internal SKColor ToSk() => new SKColor(R, G, B, A);

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcAtop = 9
        }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        public int CenterX() => (Left + Right) >> 1;

        public int CenterY() => (Top + Bottom) >> 1;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) => Sk = new SKRect(left, top, right, bottom);

        internal SKRect Sk { get; }
    }

    [System.Flags]
    public enum PaintFlags
    {
        AntiAlias = 1
    }

    public class PathEffect : Java.Lang.Object
    {
        internal SKPathEffect Sk { get; set; }

        protected override void Dispose(bool disposing) => Sk?.Dispose();
    }

    public class DashPathEffect : PathEffect
    {
        public DashPathEffect(float[] intervals, float phase) => Sk = SKPathEffect.CreateDash(intervals, phase);
    }

    public class Paint : Java.Lang.Object
    {
        internal readonly SKPaint Sk = new SKPaint();

        public PaintFlags Flags
        {
            get => Sk.IsAntialias ? PaintFlags.AntiAlias : 0;
            set => Sk.IsAntialias = value.HasFlag(PaintFlags.AntiAlias);
        }

        public Color Color
        {
            get => new Color(Sk.Color.Red, Sk.Color.Green, Sk.Color.Blue, Sk.Color.Alpha);
            set => Sk.Color = value.ToSk();
        }

        public float StrokeWidth
        {
            get => Sk.StrokeWidth;
            set => Sk.StrokeWidth = value;
        }

        public void SetStyle(Style style) => Sk.Style = style.Sk;

        public PathEffect SetPathEffect(PathEffect effect)
        {
            Sk.PathEffect = effect?.Sk;
            return effect;
        }

        protected override void Dispose(bool disposing) => Sk.Dispose();

        public sealed class Style : Java.Lang.Object
        {
            private Style(SKPaintStyle sk) => Sk = sk;

            internal SKPaintStyle Sk { get; }

            public static Style Fill { get; } = new Style(SKPaintStyle.Fill);
            public static Style Stroke { get; } = new Style(SKPaintStyle.Stroke);
            public static Style FillAndStroke { get; } = new Style(SKPaintStyle.StrokeAndFill);
        }
    }

    public class Path : Java.Lang.Object
    {
        internal readonly SKPath Sk = new SKPath();

        public void MoveTo(float x, float y) => Sk.MoveTo(x, y);

        public void QuadTo(float x1, float y1, float x2, float y2) => Sk.QuadTo(x1, y1, x2, y2);

        protected override void Dispose(bool disposing) => Sk.Dispose();
    }

    public class Canvas : Java.Lang.Object
    {
        private readonly SKCanvas _sk;

        public Canvas(Bitmap bitmap)
        {
            _sk = new SKCanvas(bitmap.Sk);
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Width { get; }

        public int Height { get; }

        public Rect ClipBounds
        {
            get
            {
                var b = _sk.DeviceClipBounds;
                return new Rect(b.Left, b.Top, b.Right, b.Bottom);
            }
        }

        public void DrawRect(RectF rect, Paint paint) => _sk.DrawRect(rect.Sk, paint.Sk);

        public void DrawPath(Path path, Paint paint) => _sk.DrawPath(path.Sk, paint.Sk);

        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) =>
            _sk.DrawArc(oval.Sk, startAngle, sweepAngle, useCenter, paint.Sk);

        protected override void Dispose(bool disposing) => _sk.Dispose();
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(SKBitmap sk) => Sk = sk;

        internal SKBitmap Sk { get; private set; }

        public int Width => Sk.Width;

        public int Height => Sk.Height;

        public bool IsRecycled => Sk == null;

        public static Bitmap CreateBitmap(int width, int height) => new Bitmap(new SKBitmap(width, height));

        /// <summary>As on Android, the source itself is returned when the size is unchanged.</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            dstWidth == src.Width && dstHeight == src.Height ? src : new Bitmap(src.Sk.Resize(new SKImageInfo(dstWidth, dstHeight), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest)));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var data = Sk.Encode(format.Sk, quality);
            if (data == null)
                return false;
            data.SaveTo(stream);
            return true;
        }

        public void Recycle()
        {
            Sk?.Dispose();
            Sk = null;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            private CompressFormat(SKEncodedImageFormat sk) => Sk = sk;

            internal SKEncodedImageFormat Sk { get; }

            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Null when the stream holds no image, as on Android.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            var sk = SKBitmap.Decode(stream);
            return sk == null ? null : new Bitmap(sk);
        }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A drawable resource, known by its name; the color filter tints it.</summary>
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(string name, int resourceId)
        {
            Name = name;
            ResourceId = resourceId;
        }

        public string Name { get; }

        public int ResourceId { get; }

        public Color? ColorFilter { get; private set; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;

        public void ClearColorFilter() => ColorFilter = null;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) : base(color.ToString(), 0) => Color = color;

        public Color Color { get; }
    }
}
