// Stand-in for the Android host: Android.Graphics (graphics, drawn through SkiaSharp).
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>A colour, as Android's: 0xAARRGGBB.</summary>
    public struct Color
    {
        internal readonly SKColor Sk;
        Color(uint argb) { Sk = new SKColor(argb); }
        public static Color Black => new Color(0xFF000000);
    }

    public sealed class Bitmap
    {
        internal readonly SKBitmap Sk;

        Bitmap(int width, int height)
        {
            Sk = new SKBitmap(new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));
            Sk.Erase(SKColors.Transparent); // a new Android bitmap is all transparent
        }

        public sealed class Config
        {
            Config() { }
            public static readonly Config Argb8888 = new Config();
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("width and height must be > 0");
            return new Bitmap(width, height);
        }

        public int Width => Sk.Width;
        public int Height => Sk.Height;

        /// <summary>Encodes the bitmap as PNG into that file (for the driver and tests).</summary>
        internal void SavePng(string path)
        {
            using (SKData data = Sk.Encode(SKEncodedImageFormat.Png, 100))
                File.WriteAllBytes(path, data.ToArray());
        }
    }

    public sealed class Canvas
    {
        readonly SKCanvas sk;

        public Canvas(Bitmap bitmap) { sk = new SKCanvas(bitmap.Sk); }

        public void DrawARGB(int a, int r, int g, int b)
        {
            sk.DrawColor(new SKColor((byte)r, (byte)g, (byte)b, (byte)a), SKBlendMode.SrcOver);
        }

        /// <summary>Draws a separate segment from each 4 floats (x0, y0, x1, y1); the style is always stroke.</summary>
        public void DrawLines(float[] pts, Paint paint)
        {
            var points = new SKPoint[pts.Length / 4 * 2];
            for (int i = 0; i < points.Length; i++) points[i] = new SKPoint(pts[2 * i], pts[2 * i + 1]);
            using (SKPaint p = paint.ToSk())
            {
                p.Style = SKPaintStyle.Stroke;
                sk.DrawPoints(SKPointMode.Lines, points, p);
            }
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
            using (SKPaint p = paint.ToSk()) sk.DrawCircle(cx, cy, radius, p);
        }

        /// <summary>Angles in degrees, clockwise from the positive x axis.</summary>
        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
        {
            using (SKPaint p = paint.ToSk())
                sk.DrawArc(new SKRect(oval.Left, oval.Top, oval.Right, oval.Bottom), startAngle, sweepAngle, useCenter, p);
        }

        /// <summary>
        /// Text along the path: hOffset along it (plus half its length for Align.Center), vOffset
        /// across it (negative is above).
        /// </summary>
        public void DrawTextOnPath(string text, Path path, float hOffset, float vOffset, Paint paint)
        {
            using (SKPaint p = paint.ToSk())
            using (SKFont font = paint.ToSkFont())
            using (SKPath skPath = path.Sk.Snapshot())
                sk.DrawTextOnPath(text, skPath, hOffset, vOffset, paint.TextAlign.Sk, font, p);
        }
    }

    public class Paint
    {
        public sealed class Style
        {
            internal readonly SKPaintStyle Sk;
            Style(SKPaintStyle sk) { Sk = sk; }
            public static readonly Style Fill = new Style(SKPaintStyle.Fill);
            public static readonly Style Stroke = new Style(SKPaintStyle.Stroke);
        }

        public sealed class Align
        {
            internal readonly SKTextAlign Sk;
            Align(SKTextAlign sk) { Sk = sk; }
            public static readonly Align Left = new Align(SKTextAlign.Left);
            public static readonly Align Center = new Align(SKTextAlign.Center);
        }

        // Android's defaults: black, fill, no anti-aliasing, 12 px text aligned left.
        Style style = Style.Fill;
        public Color Color { get; set; } = Color.Black;
        public bool AntiAlias { get; set; }
        public float TextSize { get; set; } = 12f;
        public Align TextAlign { get; set; } = Align.Left;

        public Paint() { }

        public Paint(Paint src)
        {
            style = src.style;
            Color = src.Color;
            AntiAlias = src.AntiAlias;
            TextSize = src.TextSize;
            TextAlign = src.TextAlign;
        }

        public void SetStyle(Style style) { this.style = style; }

        /// <summary>The advance width of the text at this paint's text size.</summary>
        public float MeasureText(string text)
        {
            using (SKFont font = ToSkFont()) return font.MeasureText(text);
        }

        // Stroke width 0 is a hairline in both Android and Skia.
        internal SKPaint ToSk() => new SKPaint { Color = Color.Sk, IsAntialias = AntiAlias, Style = style.Sk, StrokeWidth = 0 };

        internal SKFont ToSkFont() => new SKFont(SKTypeface.Default, TextSize)
        {
            Edging = AntiAlias ? SKFontEdging.Antialias : SKFontEdging.Alias
        };
    }

    public class Path
    {
        internal readonly SKPathBuilder Sk = new SKPathBuilder();
        public void MoveTo(float x, float y) => Sk.MoveTo(x, y);
        public void LineTo(float x, float y) => Sk.LineTo(x, y);
    }

    /// <summary>An affine matrix: x' = sx*x + kx*y + tx, y' = ky*x + sy*y + ty.</summary>
    public class Matrix
    {
        float sx = 1, kx, tx, ky, sy = 1, ty;

        public void Reset() { sx = sy = 1; kx = ky = tx = ty = 0; }

        public void SetTranslate(float dx, float dy) { Reset(); tx = dx; ty = dy; }

        /// <summary>Rotation about the origin; positive degrees turn clockwise on screen (y down).</summary>
        public void SetRotate(float degrees)
        {
            double rad = degrees * Math.PI / 180.0;
            float sin = SnapToZero((float)Math.Sin(rad)), cos = SnapToZero((float)Math.Cos(rad));
            Reset();
            sx = cos; kx = -sin; ky = sin; sy = cos;
        }

        // As Skia does, so that 90, 180 and 270 degrees map exactly.
        static float SnapToZero(float v) => Math.Abs(v) <= 1f / 4096 ? 0f : v;

        /// <summary>Maps the (x, y) pairs in place.</summary>
        public void MapPoints(float[] pts)
        {
            for (int i = 0; i + 1 < pts.Length; i += 2)
            {
                float x = pts[i], y = pts[i + 1];
                pts[i] = sx * x + kx * y + tx;
                pts[i + 1] = ky * x + sy * y + ty;
            }
        }

        /// <summary>Replaces the rectangle with the bounds of its mapped corners; true if it stays a rectangle.</summary>
        public bool MapRect(RectF rect)
        {
            float[] c = { rect.Left, rect.Top, rect.Right, rect.Top, rect.Right, rect.Bottom, rect.Left, rect.Bottom };
            MapPoints(c);
            rect.Left = Math.Min(Math.Min(c[0], c[2]), Math.Min(c[4], c[6]));
            rect.Right = Math.Max(Math.Max(c[0], c[2]), Math.Max(c[4], c[6]));
            rect.Top = Math.Min(Math.Min(c[1], c[3]), Math.Min(c[5], c[7]));
            rect.Bottom = Math.Max(Math.Max(c[1], c[3]), Math.Max(c[5], c[7]));
            return (kx == 0 && ky == 0) || (sx == 0 && sy == 0);
        }
    }

    public class PointF
    {
        public float X { get; set; }
        public float Y { get; set; }
        public PointF(float x, float y) { X = x; Y = y; }
    }

    public class RectF
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class Typeface
    {
        // Android keeps the typefaces made from assets, so the same path gives the same typeface.
        static readonly Dictionary<string, Typeface> fromAssets = new Dictionary<string, Typeface>();

        internal readonly SKTypeface Sk;
        Typeface(SKTypeface sk) { Sk = sk; }

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager assets, string path)
        {
            string file = System.IO.Path.Combine(assets.Root, path);
            if (fromAssets.TryGetValue(file, out Typeface cached)) return cached;
            if (!File.Exists(file)) throw new Exception("Font asset not found " + path);
            // A blank placeholder is no font: SkiaSharp gives null for it, and the default is used.
            var tf = new Typeface(SKTypeface.FromFile(file) ?? SKTypeface.Default);
            fromAssets[file] = tf;
            return tf;
        }
    }
}
