/*
 * Builds the file paths the app uses: settings, database and note images under the personal
 * folder, cache under the app cache directory, and raw-resource addresses for bundled voice files.
 */
using System;
using System.IO;

using Android.App;

namespace Ixtelio
{
	public static class CommonPath
	{
		public const string SignpostJsonPath = "Data/signpost.json";

		public static string BuildSignpostVoiceFilePath(string fileName)
		{
			return BuildBundleFilePath(Path.Combine("voice", fileName));
		}
		
		public static string BuildNoteImageFilePath(int itemId)
		{
			// For item 12 this gives Image/12.jpg under the personal folder.
			return BuildDocumentDataPath(System.IO.Path.Combine("Image", string.Format("{0}.jpg", itemId)));
		}

        public static string SaveDataFilePath
        {
            get { return BuildSystemDataPath("config"); }
        }

        public static string DataBaseFilePath
        {
            get { return BuildSystemDataPath("data.db3"); }
        }

        public static string DocumentDataPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        public static string BuildDocumentDataPath(string fileName)
        {
            return Path.Combine(DocumentDataPath, fileName);
        }

        /// <summary>
        /// Resolves to the same personal folder as DocumentDataPath, so the config file, data.db3
        /// and the Image folder share one root.
        /// </summary>
        public static string SystemDataPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        public static string BuildSystemDataPath(string fileName)
        {
            return Path.Combine(SystemDataPath, fileName);
        }

        public static string CachePath
        {
            get { return Application.Context.CacheDir.AbsolutePath; }
        }

        /// <summary>
        /// Raw resources have no sub-folders, so only the name, without folder and extension, makes
        /// the address.
        /// </summary>
        public static string BuildBundleFilePath(string fileName)
        {
            var file = Path.GetFileNameWithoutExtension(fileName);
            return "android.resource://" + Path.Combine(Application.Context.PackageName, "raw", file);
        }
        

	}
}
