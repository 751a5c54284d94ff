/*
 * Static helpers for bitmaps. LoadFromUri loads a picked image from a content or file URI,
 * downsamples it to a maximum width and rotates it upright from its EXIF orientation. Other
 * helpers read, write and delete a note item's image file and put drawable resources into
 * ImageViews. LoadFromUri opens the stream twice, once for dimensions only and once to decode,
 * then scales and rotates, recycling each replaced bitmap. Because EXIF reading needs a real file
 * path, GetExif resolves document and content URIs through MediaStore's data column.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Media;
using Android.Widget;
using Android.Provider;

using Uri = Android.Net.Uri;
using Orientation = Android.Media.Orientation;

namespace Ixtelio.Droid
{
	public static class ImageUtility
	{
		/// <summary>
		/// 画像をUriから読み込む。
		/// </summary>
		/// <returns>The from URI.</returns>
		/// <param name="context">Context.</param>
		/// <param name="uri">URI.</param>
		/// <param name="maxWidth">Max width.</param>
		public static Bitmap LoadFromUri(Context context, Uri uri, int maxWidth)
		{
			// Only null arguments are screened; errors from opening or reading the stream
			// propagate to the caller.
			if(context == null || uri == null)
			{
				return null;
			}

			// URI から InputStream を取得する
			var iStream = context.ContentResolver.OpenInputStream(uri);

			// デコードせずに、画像データ情報のみを読み込む
			var options = new BitmapFactory.Options();
			// Bounds-only decoding fills OutWidth and OutHeight without allocating pixels; the
			// stream is consumed by this pass, so a fresh one is opened for the real decode.
			options.InJustDecodeBounds = true;
			BitmapFactory.DecodeStream(iStream, null, options);
			iStream.Close();

			// 必要に応じてサイズを圧縮するためのパラメータを設定する

			// 画像の横幅が最大サイズよりも大きい場合
			if(options.OutWidth > maxWidth)
			{
				// inSampleSize は 2 → 4 → 8 と 2 の乗数で指定しなければいけない
				// これによりメモリを節約して読み込む事が出来る

				// 等倍での横幅 : 最大サイズの横幅 = X : 1 を逆数にしたらいい
				options.InSampleSize = (int)Math.Floor((float)options.OutWidth / maxWidth);
			}

			// URI から InputStream を取得し直す
			iStream = context.ContentResolver.OpenInputStream(uri);

			// 今度はデコードして、画像を読み込む
			options.InJustDecodeBounds = false;
			// Example: OutWidth 3000 and maxWidth 800 give InSampleSize floor(3.75) = 3; the
			// decoded bitmap can still be wider than maxWidth, which the resize step below
			// handles.
			var bitmap = BitmapFactory.DecodeStream(iStream, null, options);
			iStream.Close();

			// The decoder returns null when the stream is not a decodable image.
			if(bitmap == null)
			{
				return null;
			}

			// 横幅が最大サイズよりも大きい場合
			if(bitmap.Width > maxWidth)
			{
				// 最大サイズに縮小する
				float resize = (float)maxWidth / bitmap.Width;
				// Height uses the same ratio to keep the aspect: 1500x1000 with maxWidth 800 gives
				// a factor of 0.533 and a height of 533.
				int height = (int)(bitmap.Height * resize);

				// スケール調整
				// ※これが遅い
				Bitmap scaled = Bitmap.CreateScaledBitmap(bitmap, maxWidth, height, false);
				// The larger bitmap is recycled once the scaled copy exists, freeing its pixel
				// memory before the rotation allocates another.
				bitmap.Recycle();
				bitmap = scaled;
			}

			// 端末によって Exif の orientation 通りに回転されていないことがある
			// だからこちらで回転させる

			int angle = GetRotateAngle(context, uri);
			// Rotation runs after scaling, so it works on the smaller bitmap; for 90 or 270
			// degrees, width and height swap in the result.
			if(angle != 0)
			{
				Matrix matrix = new Matrix();
				matrix.PostRotate(angle);
				Bitmap tmp = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
				bitmap.Recycle();	// メモリ不足でエラーになるのを防ぐため
				bitmap = tmp;
			}

			return bitmap;
		}

		/// <summary>
		/// アイテムの画像を読み込みます。
		/// </summary>
		/// <returns>The item image.</returns>
		/// <param name="item">Item.</param>
		public static Bitmap LoadItemImage(NoteItem item)
		{
			// Null or image-less items give null; a decode failure also gives null, and exceptions
			// are logged rather than thrown.
			if(item == null || ! item.HasImage)
			{
				return null;
			}

			// InPurgeable lets the system reclaim the decoded pixel memory when it is low.
			var options = new BitmapFactory.Options() {
				InPurgeable = true
			};

			Bitmap image = null;

			try
			{
				image = BitmapFactory.DecodeFile(item.ImageFilePath, options);
			}
			catch(Exception e)
			{
				System.Console.WriteLine("Failed to load image : " + e.Message);
			}

			return image;
		}

		/// <summary>
		/// アイテムの画像を保存する。
		/// </summary>
		/// <returns><c>true</c>, if item image was saved, <c>false</c> otherwise.</returns>
		/// <param name="item">Item.</param>
		/// <param name="image">Image.</param>
		public static bool SaveItemImage(NoteItem item, Bitmap image)
		{
			if(item == null || image == null)
			{
				return false;
			}

			string filePath = item.ImageFilePath;
			bool result = false;

			// The parent directory is created first so FileStream can create the file; an existing
			// directory is left as is.
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));

			if(image != null && ! string.IsNullOrWhiteSpace(filePath))
			{
				try
				{
					using (FileStream fs = new FileStream(filePath, FileMode.Create))
					{
						// FileMode.Create overwrites any earlier image; PNG is lossless, so the
						// quality value has no effect, and the result is Compress's own success
						// flag.
						result = image.Compress(Bitmap.CompressFormat.Png, 100, fs);
					}
				}
				catch(Exception e)
				{
					System.Console.WriteLine("Failed to save image : " + e.Message);
				}
			}

			return result;
		}

		/// <summary>
		/// アイテムの画像を削除する。
		/// </summary>
		/// <param name="item">Item.</param>
		public static void DeleteItemImage(NoteItem item)
		{
			// A null item or a missing file makes this a no-op; delete errors are logged only.
			if(item == null || ! File.Exists(item.ImageFilePath))
			{
				return;
			}

			try
			{
				File.Delete(item.ImageFilePath);
			}
			catch(Exception e)
			{
				System.Console.WriteLine ("Failed to delete image : " + e.Message);
			}
		}

		/// <summary>
		/// ノートアイテムの感情アイコンをセットする。
		/// </summary>
		/// <param name="imageView">Image view.</param>
		/// <param name="item">Item.</param>
		public static void SetNoteItemIcon(Context context, ImageView imageView, NoteItem item)
		{
			if(imageView == null || item == null)
			{
				return;
			}

			// EmotionTypeInt indexes the resource table directly, so it must be within that
			// table's range.
			SetResourceToImageView(context, imageView, Const.EmotionResourceIds[item.EmotionTypeInt]);
		}

		/// <summary>
		/// ノートアイテムの感情背景をセットする。
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="imageView">Image view.</param>
		/// <param name="item">Item.</param>
		public static void SetNoteItemBG(Context context, ImageView imageView, NoteItem item)
		{
			if(imageView == null || item == null)
			{
				return;
			}

			SetResourceToImageView(context, imageView, Const.EmotionBgResourceIds[item.EmotionTypeInt]);
		}

		/// <summary>
		/// リソースをImageViewにセットする。
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="imageView">Image view.</param>
		/// <param name="resourceId">Resource identifier.</param>
		public static void SetResourceToImageView(Context context, ImageView imageView, int resourceId)
		{
			// The previous bitmap is recycled before the new one is decoded, so the view never
			// holds two; if decoding fails, the view is left with no image.
			imageView.DisposeImage();

			Bitmap bitmap = null;

			var options = new BitmapFactory.Options() {
				InPurgeable = true
			};

			try
			{
				bitmap = BitmapFactory.DecodeResource(context.Resources, resourceId, options);
			}
			catch(Exception e)
			{
				System.Console.WriteLine("Failed to load image : " + e.Message);
			}

			imageView.SetImageBitmap(bitmap);
		}

		/// <summary>
		/// ImageViewが保持している画像を廃棄する。
		/// X(というかAndroid)のイメージディスポーザに頼らず明示的に廃棄する事でメモリ効率を上げる。
		/// </summary>
		/// <param name="imageView">Image view.</param>
		public static void DisposeImage(this ImageView imageView)
		{
			// Only BitmapDrawable is handled; after recycling, the bitmap and drawable wrappers
			// are disposed by the using blocks.
			if(imageView.Drawable is BitmapDrawable)
			{
				using(var drawable = (BitmapDrawable)imageView.Drawable)
				{
					using(var bitmap = drawable.Bitmap)
					{
						if(bitmap != null)
						{
							bitmap.Recycle();
						}
					}
				}

				// The view must drop the drawable, because drawing a recycled bitmap throws.
				imageView.SetImageDrawable(null);
				imageView = null;
			}
		}

		static int GetRotateAngle(Context context, Uri uri)
		{
			ExifInterface exif = GetExif(context, uri);
			if(exif == null)
			{
				return 0;
			}

			// A missing tag reads as Undefined and so maps to 0.
			var orientation = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Undefined);
	
			// Mirrored and transposed orientations fall to the default and are not rotated.
			switch(orientation)
			{
			// 右90度
			case Orientation.Rotate90:
				return 90;

			// 180度
			case Orientation.Rotate180:
				return 180;

			// 左90度
			case Orientation.Rotate270:
				return 270;

			default:
				return 0;
			}
		}

		static ExifInterface GetExif(Context context, Uri uri)
		{
			string path = null;
			// Document URIs are checked before the plain content scheme because they also use that
			// scheme; other schemes leave the path null, so no EXIF is read and the angle is 0.
			ExifInterface exif = null;

			// Documents Providerの場合
			if(DocumentsContract.IsDocumentUri(context, uri))
			{
				// 実際のファイルのパスを取得
				path = GetDocumentFilePath(context, uri);
			}
			else if(uri.Scheme == "content")
			{
				// 実際のファイルのパスを取得
				path = GetContentFilePath(context, uri);
			}
			else if(uri.Scheme == "file")
			{
				path = uri.Path;
			}

			// 実際のファイルのパスが取得できた場合
			if(!String.IsNullOrEmpty(path))
			{
				try
				{
					// Exif情報を取得
					exif = new ExifInterface(path);
				}
				catch(IOException e)
				{
					// An unreadable path is logged and yields null, which GetRotateAngle treats as
					// no rotation.
					System.Console.WriteLine(e.Message);
				}
			}

			return exif;
		}

		static string GetDocumentFilePath(Context context, Uri uri)
		{
			string path = null;

			// URI から Document ID を取得
			string documentId = DocumentsContract.GetDocumentId(uri);
			// The part after the first colon is used as the MediaStore image id; an id without a
			// colon returns null.
			string[] split = documentId.Split(':');
			if(split.Length < 2)
			{
				return path;
			}
			string id = split[1];

			// 画像 ID から MediaStore のレコードを取得
			var cursor = context.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri,
							new string[] { MediaStore.MediaColumns.Data }, "_id=?", new string[] { id }, null);

			// An empty result leaves the path null; a missing data column throws from
			// GetColumnIndexOrThrow, which is caught and logged.
			if(cursor != null && cursor.MoveToFirst())
			{
				// 実際のファイルのパスを取得
				try
				{
					path = cursor.GetString(cursor.GetColumnIndexOrThrow(MediaStore.MediaColumns.Data));
				}
				catch(Java.Lang.IllegalArgumentException e)
				{
					System.Console.WriteLine(e.Message);
				}
			}
			if(cursor != null)
			{
				// The cursor is closed whether or not a row was found.
				cursor.Close();
			}

			return path;
		}

		static string GetContentFilePath(Context context, Uri uri)
		{
			string path = null;

			// The content URI is queried directly for the data column; providers lacking that
			// column end in the caught exception and a null path.
			var cursor = context.ContentResolver.Query(uri, 
							new string[] { MediaStore.MediaColumns.Data }, null, null, null);

			if(cursor != null && cursor.MoveToFirst())
			{
				try
				{
					path = cursor.GetString(cursor.GetColumnIndexOrThrow(MediaStore.MediaColumns.Data));
				}
				catch(Java.Lang.IllegalArgumentException e)
				{
					System.Console.WriteLine(e.Message);
				}
			}
			if(cursor != null)
			{
				cursor.Close();
			}

			return path;
		}
	}
}
