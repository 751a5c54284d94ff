// Stand-in for the Android platform: the gallery's content (ContentResolver, cursor, MediaStore, DocumentsContract), written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Database;
using Android.Provider;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    /// <summary>
    /// Answers for the media store, which holds the files picked in the device's gallery, for the
    /// media documents provider over it, and for file: Uris.
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        const string MediaDocuments = "com.android.providers.media.documents";
        static readonly List<string> media = new List<string>();

        /// <summary>
        /// Registers a file picked in the gallery; returns content://media/external/images/media/&lt;n&gt;.
        /// </summary>
        internal static Uri AddMedia(string filePath)
        {
            lock (media)
            {
                media.Add(System.IO.Path.GetFullPath(filePath));
                return Uri.Parse(MediaStore.Images.Media.ExternalContentUri + "/" + media.Count);
            }
        }

        public Stream OpenInputStream(Uri uri)
        {
            var path = FilePath(uri);
            if (path == null)
            {
                throw new FileNotFoundException("No content provider: " + uri, uri.ToString());
            }
            return File.OpenRead(path);
        }

        /// <summary>
        /// Columns _id and _data of the media store: of one image for its Uri, or of the collection
        /// (ExternalContentUri) optionally narrowed with "_id=?". Null for a Uri no provider serves.
        /// </summary>
        public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var columns = projection ?? new[] { "_id", MediaStore.MediaColumns.Data };
            IEnumerable<int> ids;
            if (uri.ToString() == MediaStore.Images.Media.ExternalContentUri.ToString())
            {
                lock (media)
                {
                    ids = Enumerable.Range(1, media.Count).ToList();
                }
            }
            else if (MediaId(uri) > 0)
            {
                ids = new[] { MediaId(uri) };
            }
            else
            {
                return null;
            }

            if (selection != null)
            {
                // Only a selection of exactly _id=? with one argument is accepted here; Android
                // hands any selection to the provider.
                if (selection.Replace(" ", "") != "_id=?" || selectionArgs == null || selectionArgs.Length != 1)
                {
                    throw new NotSupportedException("selection: " + selection);
                }
                ids = ids.Where(id => id.ToString() == selectionArgs[0]);
            }

            // Any projected column other than _id gives the file path, and sortOrder is ignored;
            // Android's media store serves each column's own value and applies the sort order.
            var rows = ids.Select(id => new { id, path = MediaPath(id) }).Where(r => r.path != null)
                .Select(r => columns.Select(c => c == "_id" ? r.id.ToString() : r.path).ToArray()).ToList();
            return new ListCursor(columns, rows);
        }

        /// <summary>The file behind a media, media document or file Uri; null if there is none.</summary>
        static string FilePath(Uri uri)
        {
            if (uri.Scheme == "file")
            {
                return uri.Path;
            }
            return MediaPath(MediaId(uri));
        }

        /// <summary>n of content://media/external/images/media/n or of a media document "image:n".</summary>
        static int MediaId(Uri uri)
        {
            int id;
            if (uri.Scheme == "content" && uri.Authority == "media" && (uri.Path ?? "").StartsWith(MediaStore.Images.Media.ExternalContentUri.Path + "/")
                && int.TryParse(uri.LastPathSegment, out id))
            {
                return id;
            }
            if (DocumentsContract.IsDocumentUri(null, uri) && uri.Authority == MediaDocuments
                && DocumentsContract.GetDocumentId(uri).StartsWith("image:") && int.TryParse(DocumentsContract.GetDocumentId(uri).Substring(6), out id))
            {
                return id;
            }
            return 0;
        }

        static string MediaPath(int id)
        {
            lock (media)
            {
                return id >= 1 && id <= media.Count ? media[id - 1] : null;
            }
        }

        class ListCursor : Java.Lang.Object, ICursor
        {
            readonly string[] columns;
            readonly List<string[]> rows;
            int position = -1;

            internal ListCursor(string[] columns, List<string[]> rows)
            {
                this.columns = columns;
                this.rows = rows;
            }

            public bool MoveToFirst()
            {
                position = 0;
                return rows.Count > 0;
            }

            public int GetColumnIndexOrThrow(string columnName)
            {
                int index = Array.IndexOf(columns, columnName);
                if (index < 0)
                {
                    throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
                }
                return index;
            }

            public string GetString(int columnIndex)
            {
                // There is no position check: before MoveToFirst or on an empty cursor this throws
                // ArgumentOutOfRangeException, where Android throws
                // CursorIndexOutOfBoundsException.
                return rows[position][columnIndex];
            }

            public void Close()
            {
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        void Close();
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                public static Uri ExternalContentUri { get; } = Uri.Parse("content://media/external/images/media");
            }
        }

        public static class MediaColumns
        {
            public const string Data = "_data";
        }
    }

    public static class DocumentsContract
    {
        /// <summary>
        /// True for content://&lt;authority&gt;/document/&lt;id&gt; (or .../tree/&lt;id&gt;/document/&lt;id&gt;);
        /// a media store Uri is not one.
        /// </summary>
        public static bool IsDocumentUri(Android.Content.Context context, Uri uri)
        {
            // The context is ignored and only the path shape is checked; Android also requires the
            // authority to belong to a documents provider.
            if (uri == null || uri.Scheme != "content")
            {
                return false;
            }
            var segments = uri.PathSegments;
            return (segments.Count == 2 && segments[0] == "document")
                || (segments.Count == 4 && segments[0] == "tree" && segments[2] == "document");
        }

        public static string GetDocumentId(Uri uri)
        {
            var segments = uri.PathSegments;
            if (segments.Count >= 2 && segments[0] == "document")
            {
                return segments[1];
            }
            if (segments.Count >= 4 && segments[0] == "tree" && segments[2] == "document")
            {
                return segments[3];
            }
            throw new Java.Lang.IllegalArgumentException("Invalid URI: " + uri);
        }
    }
}
