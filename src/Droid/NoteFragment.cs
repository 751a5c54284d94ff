/*
 * Lists notes from a NoteTableModel through a TableModelAdapter whose rows GetRowView fills. A tap
 * opens NoteDetailActivity with the note's Id, and the write button starts EditNoteActivity in
 * create mode. A long press stores the pressed row in deleteRow and shows a two-button dialog with
 * this fragment as its listener. OnDialogElementClick deletes that row only on the positive
 * button, and clears deleteRow in every case. OnResume reloads the model and rebuilds the adapter,
 * so changes made in other activities appear on return.
 */
namespace Ixtelio.Droid
{
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    /// <summary>
    /// 心のノートのタブ。ノートの一覧（新しい順）と書くボタン。
    /// </summary>
    public class NoteFragment : Android.Support.V4.App.Fragment, CommonDialogFragment.IClickListener
    {
        /// <summary>
        /// ダイアログで使用する定数一覧
        /// </summary>
        enum DialogCode
        {
            DeleteAlert,
        }

        /// <summary>
        /// Created in OnCreateView, which Android runs before OnResume, so OnResume can use it
        /// without a null check.
        /// </summary>
        private NoteTableModel model;
        private TableModelAdapter adapter;

        /// <summary>
        /// The row the delete dialog asks about; the note list has one section and no header.
        /// </summary>
        private int deleteRow = -1;

        public static NoteFragment Create()
        {
            return new NoteFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_note, container, false);

            this.model = new NoteTableModel();
            this.adapter = new TableModelAdapter(this.Activity, this.model, this.GetRowView);

            var listView = view.FindViewById<ListView>(Resource.Id.listView);
            listView.Adapter = this.adapter;

            // タップで詳細へ
            listView.ItemClick += (sender, e) => {
                // The as-cast gives null for any position whose data is not a note; the adapter
                // returns null for header positions, so such taps do nothing.
                var item = this.adapter.GetData(e.Position) as NoteItem;
                if (item != null)
                {
                    var intent = new Intent(this.Activity, typeof(NoteDetailActivity));
                    // Only the note's Id is passed, not the whole note that BundleHelper could
                    // copy.
                    intent.PutExtra("itemId", item.Id);
                    this.StartActivity(intent);
                }
            };

            // 長押しで削除の確認
            listView.ItemLongClick += (sender, e) => {
                // GetRow maps the list position to the row inside its section. A header position
                // would give -1, which OnDialogElementClick refuses to delete.
                this.deleteRow = this.adapter.GetRow(e.Position);
                // DeleteAlert is passed as the code that OnDialogElementClick compares before
                // deleting anything.
                TwoButtonDialogFragment.Show(this.FragmentManager,
                    (int)DialogCode.DeleteAlert,
                    "ページを削除しますか？",
                    "削除したページは元に戻せません。",
                    ConstString.Delete,
                    ConstString.Cancel,
                    this);
            };

            // 書くボタン
            var writeButton = view.FindViewById<Button>(Resource.Id.writeButton);
            writeButton.Click += (sender, e) => {
                var intent = new Intent(this.Activity, typeof(EditNoteActivity));
                // The Type extra carries WriteType.Create as an int.
                intent.PutExtra("Type", (int)EditNoteActivity.WriteType.Create);
                this.StartActivity(intent);
            };

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            AnalyticsManager.Instanse.SendScreen(AnalyticsManager.ScreenType.Note);
            // Notes written, edited or deleted elsewhere show up on coming back.
            this.model.UpdateItems();
            // Update must follow UpdateItems. The adapter lays out its positions from the model's
            // current counts, so without it the list would keep the old row count.
            this.adapter.Update();
        }

        public void OnDialogElementClick(object sender, CommonDialogFragment.ClickEventArgs e)
        {
            // All three must hold: it is the delete dialog, the positive button was pressed, and a
            // row is still stored. A negative press only clears deleteRow.
            if ((DialogCode)e.requestCode == DialogCode.DeleteAlert && e.orgArgs.Which == (int)DialogButtonType.Positive && this.deleteRow >= 0)
            {
                // 削除
                this.model.DeleteItem(this.deleteRow);
                // Rebuilds the positions so the removed row disappears and later taps map to the
                // right notes.
                this.adapter.Update();
            }
            // Cleared in every case, so a later click cannot delete the row from an earlier long
            // press.
            this.deleteRow = -1;
        }

        private View GetRowView(object data, View convertView, ViewGroup parent)
        {
            var item = (NoteItem)data;
            // TableModelAdapter passes null here instead of a header TextView, so convertView is
            // either null or a row layout inflated by this method.
            var view = convertView ?? this.Activity.LayoutInflater.Inflate(Resource.Layout.list_note_item, parent, false);

            view.FindViewById<TextView>(Resource.Id.yearMonthTextView).Text = item.YearMonthString;
            view.FindViewById<TextView>(Resource.Id.dayTextView).Text = item.DayString;
            view.FindViewById<TextView>(Resource.Id.weekdayTextView).Text = item.WeekdayString;
            ImageUtility.SetNoteItemIcon(this.Activity, view.FindViewById<ImageView>(Resource.Id.emotionImageView), item);
            view.FindViewById<TextView>(Resource.Id.emotionTextView).Text = item.EmotionLabel;
            // Only the first answer appears in the list row.
            view.FindViewById<TextView>(Resource.Id.answerTextView).Text = item.Answer0;

            return view;
        }
    }
}
