// Stand-in for the Android platform: EXIF orientation of an image file through SkiaSharp, written from the app's calls.
using System.IO;
using SkiaSharp;

namespace Android.Media
{
    /// <summary>
    /// Reads the orientation tag of a JPEG (or other image) file when constructed.
    /// </summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int? orientation;

        public ExifInterface(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException(filename + " (No such file or directory)", filename);
            }
            using (var codec = SKCodec.Create(filename))
            {
                // SKEncodedOrigin numbers as EXIF does; a file without the tag reads as TopLeft (Normal).
                orientation = codec == null ? (int?)null : (int)codec.EncodedOrigin;
            }
        }

        /// <summary>The tag's value, or the default when the file does not have it.</summary>
        public int GetAttributeInt(string tag, int defaultValue)
        {
            return tag == TagOrientation && orientation.HasValue ? orientation.Value : defaultValue;
        }
    }

    /// <summary>
    /// The EXIF orientation values.
    /// </summary>
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8,
    }
}
