// Stand-in for the Android platform: Android.Net.Uri, written from the app's calls.
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
    /// <summary>
    /// An immutable URI reference, split as Android splits it: scheme, authority, path. The text
    /// given to Parse is kept as it is and ToString gives it back.
    /// </summary>
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        readonly string encodedPath;

        Uri(string text)
        {
            this.text = text;
            string rest = text;

            // A colon before any '/', '?' or '#' ends the scheme; otherwise the reference is relative.
            int colon = text.IndexOf(':');
            if (colon > 0 && text.IndexOfAny(new[] { '/', '?', '#' }, 0, colon) < 0)
            {
                Scheme = text.Substring(0, colon);
                rest = text.Substring(colon + 1);
            }

            int end = rest.IndexOfAny(new[] { '?', '#' });
            if (end >= 0)
            {
                rest = rest.Substring(0, end);
            }

            if (rest.StartsWith("//"))
            {
                int slash = rest.IndexOf('/', 2);
                Authority = Decode(slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2));
                encodedPath = slash < 0 ? "" : rest.Substring(slash);
            }
            else if (Scheme == null || rest.StartsWith("/"))
            {
                encodedPath = rest;
            }
            // Otherwise the URI is opaque (mailto:...) and has no path.
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public string Scheme { get; }

        /// <summary>The decoded authority, e.g. "media" for content://media/external/images/media/1.</summary>
        public string Authority { get; }

        /// <summary>The decoded path, or null for an opaque URI.</summary>
        public string Path
        {
            get { return encodedPath == null ? null : Decode(encodedPath); }
        }

        /// <summary>The decoded path segments, without empty ones.</summary>
        public IList<string> PathSegments
        {
            get
            {
                return (encodedPath ?? "").Split('/').Where(s => s.Length > 0).Select(Decode).ToList();
            }
        }

        public string LastPathSegment
        {
            get { return PathSegments.LastOrDefault(); }
        }

        public override string ToString()
        {
            return text;
        }

        static string Decode(string s)
        {
            return System.Uri.UnescapeDataString(s);
        }
    }
}
