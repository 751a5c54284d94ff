/*
 * Lists the talks by chapter from a SignpostTableModel: the adapter makes the chapter headers and
 * GetRowView fills the rows. Each row shows a mark when DataManager records the talk as read. A
 * tap sends the talk as a bundle to SignpostDetailActivity, and OnResume redraws the list so talks
 * read there show their mark on return.
 */
namespace Ixtelio.Droid
{
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;

    /// <summary>
    /// 心の道しるべのタブ。章ごとの話の一覧と既読マーク。
    /// </summary>
    public class SignpostFragment : Android.Support.V4.App.Fragment
    {
        private TableModelAdapter adapter;

        public static SignpostFragment Create()
        {
            return new SignpostFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_signpost, container, false);

            // The model is not kept, because read state is looked up per row when a row is drawn;
            // only a redraw is needed.
            this.adapter = new TableModelAdapter(this.Activity, new SignpostTableModel(), this.GetRowView);

            var listView = view.FindViewById<ListView>(Resource.Id.listView);
            listView.Adapter = this.adapter;

            // タップで話を開く（章の見出しは何もしない）
            listView.ItemClick += (sender, e) => {
                // GetData gives null for header positions, so the as-cast makes header taps do
                // nothing.
                var section = this.adapter.GetData(e.Position) as SignpostData.SectionData;
                if (section != null)
                {
                    var intent = new Intent(this.Activity, typeof(SignpostDetailActivity));
                    intent.PutExtra("Data", BundleHelper.SignpostSectionDataToBundle(section));
                    // False gives the detail screen its plain title rather than the recommended
                    // one.
                    intent.PutExtra("isRecomended", false);
                    this.StartActivity(intent);
                }
            };

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            AnalyticsManager.Instanse.SendScreen(AnalyticsManager.ScreenType.Signpost);
            // 既読マークを更新
            this.adapter.Update();
        }

        private View GetRowView(object data, View convertView, ViewGroup parent)
        {
            var section = (SignpostData.SectionData)data;
            // The adapter never passes a header TextView here as convertView; it hands null
            // instead.
            var view = convertView ?? this.Activity.LayoutInflater.Inflate(Resource.Layout.list_signpost_item, parent, false);

            view.FindViewById<TextView>(Resource.Id.sectionTextView).Text = section.SectionText;
            view.FindViewById<TextView>(Resource.Id.titleTextView).Text = section.Title;
            var isRead = DataManager.Instance.IsReadSignpost(section.Chapter, section.Section);
            // Invisible rather than Gone keeps the mark's space, so titles line up whether a talk
            // is read or not.
            view.FindViewById<TextView>(Resource.Id.readMarkTextView).Visibility = isRead ? ViewStates.Visible : ViewStates.Invisible;

            return view;
        }
    }
}
