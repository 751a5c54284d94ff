/*
 * Shared constants: drawable resource ids, colours, a note image width limit, and file names and
 * resource ids for each emotion.
 */
using Ixtelio.Droid;

namespace Ixtelio
{
	public static class Const
	{
		public const string SaveVersion = "1.0";
		public const string GoogleAnalyticsID = "YOUR_GOOGLE_ANALYTICS_ID";
        public const string CrittercismID = "YOUR_CRITTERCISM_APP_ID";
		public const string NewInfoURL = "https://news.example/information/";
		public const string PhotoLargeFileName = "ic_photo_large";
		public const string Bg1FileName = "bg1";

		/// <summary>
		/// Resource.Drawable fields are compile-time constants, which is what lets these be const
		/// rather than readonly.
		/// </summary>
		public const int PhotoIconResourceId = Resource.Drawable.ic_photo;
		public const int PhotoLargeIconResourceId = Resource.Drawable.ic_photo_large;
		public const int EmotionPlaceholderResourceId = Resource.Drawable.emotion0;
		public const int Bg1ResourceId = Resource.Drawable.bg1;

		public const float NoteImageMaxWidth = 800f;

		/// <summary>
		/// Channels are written as byte value / 255f because Color stores floats from 0 to 1;
		/// ToColor multiplies them back to bytes.
		/// </summary>
		public static readonly Color MainColor = new Color(0 / 255f, 177 / 255f, 155 / 255f, 1f);
		public static readonly Color AccentColor = new Color(65 / 255f, 154 / 255f, 129 / 255f, 1f);
		public static readonly Color LightGrayColor = new Color(211 / 255f, 211 / 255f, 211 / 255f, 1f);
		public static readonly Color GrayColor = new Color(190 / 255f, 190 / 255f, 190 / 255f, 1f);

		/// <summary>
		/// The four emotion arrays share one order: joy, peace, love, anxiety, surprise, sadness,
		/// fear, anger. One index therefore picks the icon name, the background name and both
		/// resource ids of the same emotion. ConstString.EmotionLabels and EmotioinQuestions follow
		/// the same order.
		/// </summary>
		public static readonly string[] EmotionFileNames = { "ic_joy", "ic_peace", "ic_love", "ic_anxiety", "ic_surprise", "ic_sadness", "ic_fear", "ic_anger" };
		public static readonly string[] EmotionBGFileNames = { "bg_joy", "bg_peace", "bg_love", "bg_anxiety", "bg_surprise", "bg_sadness", "bg_fear", "bg_anger" };
		public static readonly int[] EmotionResourceIds = { Resource.Drawable.ic_joy, Resource.Drawable.ic_peace, Resource.Drawable.ic_love, Resource.Drawable.ic_anxiety, Resource.Drawable.ic_surprise, Resource.Drawable.ic_sadness, Resource.Drawable.ic_fear, Resource.Drawable.ic_anger };
		public static readonly int[] EmotionBgResourceIds = { Resource.Drawable.bg_joy, Resource.Drawable.bg_peace, Resource.Drawable.bg_love, Resource.Drawable.bg_anxiety, Resource.Drawable.bg_surprise, Resource.Drawable.bg_sadness, Resource.Drawable.bg_fear, Resource.Drawable.bg_anger };
	}
}
