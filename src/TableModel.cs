/*
 * Data sources for tables. TableModel sets the defaults: one section, height -1 and no header.
 * NoteTableModel shows notes newest first from a cached list. SignpostTableModel maps 0-based
 * sections to chapter numbers.
 */
using System.Linq;

using Ixtelio.Droid;

namespace Ixtelio
{
	public abstract class TableModel
	{
		public virtual int GetSectionCount()
		{
			return 1;
		}
		public abstract int GetItemCount (int section);
		public virtual int GetItemHeight (int section, int position)
		{
			return -1;
		}
		public virtual string GetHeaderTitle (int section)
		{
			return null;
		}
		public abstract object GetData (int section, int position);
	}

	public class NoteTableModel : TableModel
	{
		System.Collections.Generic.IList<NoteItem> itemList;

		public NoteTableModel ()
		{
			UpdateItems ();
		}

		/// <summary>
		/// The list is a snapshot. Call this again after notes change elsewhere, or counts and
		/// positions go stale.
		/// </summary>
		public void UpdateItems()
		{
			itemList = DataManager.Instance.GetNoteItems ()
				.OrderByDescending (_item => _item.Date)
				.ToList ();
		}

		public override int GetItemCount (int section)
		{
			return itemList.Count;
		}

		public override object GetData (int section, int position)
		{
			// The section is ignored because notes form a single section; a position past the end
			// gives null.
			return position < itemList.Count ? itemList[position] : null;
		}

		public override int GetItemHeight (int section, int position)
		{
			return 80;
		}

		public NoteItem GetItem (int position)
		{
			return GetData(0, position) as NoteItem;
		}

		/// <summary>
		/// Deletes the image, then the row, then reloads the list, so every later position moves up
		/// by one.
		/// </summary>
		public void DeleteItem(int position)
		{
			var item = GetItem (position);
			ImageUtility.DeleteItemImage (item);
			DataManager.Instance.DeleteNoteItem (item);
            UpdateItems();
		}
	}

	public class SignpostTableModel : TableModel
	{
		public override int GetSectionCount()
		{
			return DataManager.Instance.SignpostData.ChapterCount ();
		}

		public override int GetItemCount (int section)
		{
			// Adding 1 turns the 0-based section into a chapter number, so section 0 reads chapter
			// 1.
			return DataManager.Instance.SignpostData.SectionCount (section + 1);
		}

		public override string GetHeaderTitle(int section)
		{
			return DataManager.Instance.SignpostData.FindChapter (section + 1).Title;
		}
		public override object GetData (int section, int position)
		{
			return DataManager.Instance.SignpostData.FindSectionByIndex(section + 1, position);
		}

		public override int GetItemHeight (int section, int position)
		{
			return 60;
		}
	}
}
