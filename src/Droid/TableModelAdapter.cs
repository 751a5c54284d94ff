using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;

namespace Ixtelio.Droid
{
	/// <summary>
	/// Shows a TableModel in a ListView: for each section a header row (when its title is not
	/// null), then the section's rows. The row views come from the screen's GetRowView.
	/// </summary>
	public class TableModelAdapter : BaseAdapter
	{
		public delegate View GetRowViewAction(object data, View convertView, ViewGroup parent);

		/// <summary>
		/// Section and row of one list position; a header has the row -1.
		/// </summary>
		class Index
		{
			public int Section;
			public int Row;
		}

		Context context;
		TableModel model;
		GetRowViewAction getRowView;
		List<Index> indexes = new List<Index>();

		public TableModelAdapter(Context context, TableModel model, GetRowViewAction getRowView)
		{
			this.context = context;
			this.model = model;
			this.getRowView = getRowView;
			this.BuildIndexes();
		}

		/// <summary>
		/// Lays the positions out again from the model and redraws the list; call after the
		/// model's data changes.
		/// </summary>
		public void Update()
		{
			this.BuildIndexes();
			this.NotifyDataSetChanged();
		}

		void BuildIndexes()
		{
			this.indexes.Clear();
			for (int section = 0; section < this.model.GetSectionCount(); section++)
			{
				if (this.model.GetHeaderTitle(section) != null)
				{
					this.indexes.Add(new Index() { Section = section, Row = -1 });
				}
				for (int row = 0; row < this.model.GetItemCount(section); row++)
				{
					this.indexes.Add(new Index() { Section = section, Row = row });
				}
			}
		}

		public override int Count
		{
			get { return this.indexes.Count; }
		}

		/// <summary>
		/// The model's objects are not Java objects; GetData gives them.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>
		/// The model's object at a list position; null for a header.
		/// </summary>
		public object GetData(int position)
		{
			var index = this.indexes[position];
			return index.Row < 0 ? null : this.model.GetData(index.Section, index.Row);
		}

		/// <summary>
		/// The row within its section at a list position; -1 for a header.
		/// </summary>
		public int GetRow(int position)
		{
			return this.indexes[position].Row;
		}

		/// <summary>
		/// A header is a bare TextView and the rows are layouts, so a recycled view is handed on
		/// only to its own kind.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var index = this.indexes[position];
			if (index.Row < 0)
			{
				// ヘッダー
				var header = convertView as TextView;
				if (header == null)
				{
					var inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
					header = (TextView)inflater.Inflate(Resource.Layout.list_header, parent, false);
				}
				header.Text = this.model.GetHeaderTitle(index.Section);
				return header;
			}

			var view = this.getRowView(this.model.GetData(index.Section, index.Row), convertView is TextView ? null : convertView, parent);

			// 高さ指定（dp）
			var height = this.model.GetItemHeight(index.Section, index.Row);
			if (height >= 0)
			{
				view.SetMinimumHeight((int)(height * this.context.Resources.DisplayMetrics.Density));
			}
			return view;
		}
	}
}
