// Stand-in for the Android platform: bitmaps (Bitmap, BitmapFactory, Matrix, Rect, BitmapDrawable) through SkiaSharp, written from the app's calls.
using System;
using System.IO;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// Decoded pixels held in an SKBitmap. Recycle frees them at once; the size stays readable.
    /// </summary>
    public sealed class Bitmap : Java.Lang.Object, Android.OS.IParcelable
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        SKBitmap pixels;

        internal Bitmap(SKBitmap pixels, string name)
        {
            this.pixels = pixels;
            Width = pixels.Width;
            Height = pixels.Height;
            Name = name ?? "";
        }

        /// <summary>What the screen prints for it: the drawable name or the file name it came from.</summary>
        internal string Name { get; }

        public int Width { get; }

        public int Height { get; }

        public bool IsRecycled { get { return pixels == null; } }

        public void Recycle()
        {
            pixels?.Dispose();
            pixels = null;
        }

        /// <summary>Writes the pixels to the stream; the quality counts for JPEG and WebP only.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var p = Live("Can't compress a recycled bitmap");
            var f = format == CompressFormat.Png ? SKEncodedImageFormat.Png
                : format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Webp;
            return p.Encode(stream, f, quality);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var m = new Matrix();
            m.M = SKMatrix.CreateScale(dstWidth / (float)src.Width, dstHeight / (float)src.Height);
            return CreateBitmap(src, 0, 0, src.Width, src.Height, m, filter);
        }

        /// <summary>
        /// The (x, y, width, height) part of the source, transformed by the matrix and moved so that
        /// its bounds start at (0, 0). The whole source with no transform gives the source itself.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var src = source.Live("cannot use a recycled source in createBitmap");
            var matrix = m == null ? SKMatrix.Identity : m.M;
            if (x == 0 && y == 0 && width == source.Width && height == source.Height && matrix.IsIdentity)
            {
                return source;
            }

            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = new SKBitmap(new SKImageInfo((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height), src.ColorType, SKAlphaType.Premul));
            using (var canvas = new SKCanvas(result))
            {
                canvas.SetMatrix(matrix.PostConcat(SKMatrix.CreateTranslation(-bounds.Left, -bounds.Top)));
                canvas.DrawBitmap(src, SKRect.Create(x, y, width, height), SKRect.Create(0, 0, width, height),
                    new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest), null);
            }
            return new Bitmap(result, source.Name);
        }

        SKBitmap Live(string message)
        {
            var p = pixels;
            if (p == null)
            {
                throw new InvalidOperationException(message);
            }
            return p;
        }
    }

    /// <summary>
    /// Decodes PNG, JPEG, GIF, BMP and WebP data. EXIF orientation is not applied, as on Android.
    /// </summary>
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            /// <summary>Only OutWidth and OutHeight are filled and no bitmap is returned.</summary>
            public bool InJustDecodeBounds { get; set; }

            /// <summary>Rounded down to a power of two; 1 and below decode at full size.</summary>
            public int InSampleSize { get; set; }

            /// <summary>Accepted and ignored, as on recent Android.</summary>
            public bool InPurgeable { get; set; }

            public int OutWidth { get; set; }

            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            if (stream == null)
            {
                return null;
            }
            var name = stream is FileStream fs ? System.IO.Path.GetFileName(fs.Name) : "";
            using (var data = SKData.Create(stream))
            {
                return Decode(data, opts, name, 1);
            }
        }

        /// <summary>Returns null for a missing or undecodable file.</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
            {
                return null;
            }
            using (var stream = File.OpenRead(pathName))
            {
                return DecodeStream(stream, null, opts);
            }
        }

        /// <summary>
        /// Reads the drawable's PNG (null for an XML drawable or an unknown id). Files in drawable/
        /// count as 160 dpi, so the result is scaled by the device's density as Android does.
        /// </summary>
        public static Bitmap DecodeResource(Resources res, int id, Options opts)
        {
            var file = res.GetDrawableFile(id);
            if (file == null || !file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            using (var data = SKData.Create(file))
            {
                return Decode(data, opts, res.GetName(id), res.DisplayMetrics.Density);
            }
        }

        static Bitmap Decode(SKData data, Options opts, string name, float scale)
        {
            if (opts != null)
            {
                opts.OutWidth = -1;
                opts.OutHeight = -1;
            }
            using (var codec = data == null ? null : SKCodec.Create(data))
            {
                if (codec == null)
                {
                    return null;
                }
                if (opts != null)
                {
                    opts.OutWidth = codec.Info.Width;
                    opts.OutHeight = codec.Info.Height;
                    if (opts.InJustDecodeBounds)
                    {
                        return null;
                    }
                }

                int sample = 1;
                while (opts != null && sample * 2 <= opts.InSampleSize)
                {
                    sample *= 2;
                }
                int w = Math.Max(1, (int)(codec.Info.Width / sample * scale + 0.5f));
                int h = Math.Max(1, (int)(codec.Info.Height / sample * scale + 0.5f));

                var pixels = SKBitmap.Decode(codec);
                if (pixels == null)
                {
                    return null;
                }
                if (pixels.Width != w || pixels.Height != h)
                {
                    var resized = pixels.Resize(new SKImageInfo(w, h, pixels.ColorType, pixels.AlphaType), new SKSamplingOptions(SKFilterMode.Linear));
                    pixels.Dispose();
                    pixels = resized;
                }
                if (opts != null)
                {
                    opts.OutWidth = w;
                    opts.OutHeight = h;
                }
                return new Bitmap(pixels, name);
            }
        }
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix M = SKMatrix.Identity;

        /// <summary>Follows the current transform with a rotation about (0, 0), clockwise on screen.</summary>
        public bool PostRotate(float degrees)
        {
            M = M.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    /// <summary>Only named by BitmapFactory.DecodeStream, where the app passes null.</summary>
    public class Rect : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Drawables
{
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}
