// Stand-in for the Android platform: colours, paint, a recording canvas and the simple drawables, written from the app's calls.
using System.Collections.Generic;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public int ToArgb()
        {
            return argb;
        }

        public static implicit operator int(Color color)
        {
            return color.argb;
        }

        public override string ToString()
        {
            return (uint)argb >> 24 == 0xFF ? "#" + (argb & 0xFFFFFF).ToString("X6") : "#" + argb.ToString("X8");
        }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Cap
        {
            Butt,
            Round,
            Square,
        }

        public enum Style
        {
            Fill,
            Stroke,
            FillAndStroke,
        }

        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public Cap StrokeCap { get; set; }
        public bool AntiAlias { get; set; }
        /// <summary>
        /// The recording canvas notes shapes and colours only.
        /// </summary>
        public void SetStyle(Style style)
        {
        }
    }

    /// <summary>
    /// Records what a view draws, for the device's screen.
    /// </summary>
    public class Canvas : Java.Lang.Object
    {
        internal readonly List<string> Drawn = new List<string>();

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
            Drawn.Add(string.Format("circle {0:0},{1:0} r{2:0} {3}", cx, cy, radius, paint.Color));
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }

        public override string ToString()
        {
            return Color.ToString();
        }
    }

    /// <summary>
    /// A shape drawable; only its fill colour matters here.
    /// </summary>
    public class GradientDrawable : Drawable
    {
        Color color;

        public void SetColor(int argb)
        {
            color = new Color(argb);
        }

        public override string ToString()
        {
            return "shape " + color;
        }
    }
}
