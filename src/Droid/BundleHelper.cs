using System;

using Android.OS;

namespace Ixtelio.Droid
{
	/// <summary>
	/// Copies a note or a talk into a Bundle and back, for intent extras and saved state.
	/// </summary>
	public static class BundleHelper
	{
		/// <summary>
		/// Every stored column goes in, Id included, so an edit writes back to the same row. The
		/// date travels as ticks.
		/// </summary>
		public static Bundle NoteItemToBundle(NoteItem item)
		{
			var bundle = new Bundle();
			bundle.PutInt("Id", item.Id);
			bundle.PutInt("EmotionTypeInt", item.EmotionTypeInt);
			bundle.PutLong("Date", item.Date.Ticks);
			bundle.PutString("Answer0", item.Answer0);
			bundle.PutString("Answer1", item.Answer1);
			bundle.PutString("Answer2", item.Answer2);
			bundle.PutBoolean("HasImage", item.HasImage);
			return bundle;
		}

		public static NoteItem BundleToNoteItem(Bundle bundle)
		{
			return new NoteItem()
			{
				Id = bundle.GetInt("Id"),
				EmotionTypeInt = bundle.GetInt("EmotionTypeInt"),
				Date = new DateTime(bundle.GetLong("Date")),
				Answer0 = bundle.GetString("Answer0"),
				Answer1 = bundle.GetString("Answer1"),
				Answer2 = bundle.GetString("Answer2"),
				HasImage = bundle.GetBoolean("HasImage"),
			};
		}

		public static Bundle SignpostSectionDataToBundle(SignpostData.SectionData data)
		{
			var bundle = new Bundle();
			bundle.PutInt("Chapter", data.Chapter);
			bundle.PutInt("Section", data.Section);
			bundle.PutInt("EmotionID", data.EmotionID);
			bundle.PutString("Title", data.Title);
			bundle.PutString("Text", data.Text);
			bundle.PutString("FileName", data.FileName);
			return bundle;
		}

		/// <summary>
		/// Gives a copy; SignpostData.FindSectionByNumber finds the list's own object by its
		/// chapter and section.
		/// </summary>
		public static SignpostData.SectionData BundleToSignpostSectionData(Bundle bundle)
		{
			return new SignpostData.SectionData()
			{
				Chapter = bundle.GetInt("Chapter"),
				Section = bundle.GetInt("Section"),
				EmotionID = bundle.GetInt("EmotionID"),
				Title = bundle.GetString("Title"),
				Text = bundle.GetString("Text"),
				FileName = bundle.GetString("FileName"),
			};
		}
	}
}
