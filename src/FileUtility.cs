/*
 * Reads a whole file from the app's assets, such as "Data/signpost.json"; errors from Assets.Open
 * reach the caller.
 */
using System.IO;

using Android.App;

namespace Ixtelio
{
	public static class FileUtility
	{
		// ファイルを開き文字列で中身を読む
		public static string ReadAllText(string path)
		{
			string result = null;
			using (var sr = new StreamReader(Application.Context.Assets.Open(path)))
			{
				result = sr.ReadToEnd();
			}
			return result;
		}
	}
}
