/*
 * Shows a grid of eight emotions and returns the tapped one to the caller. Each grid position
 * indexes Const.EmotionResourceIds and ConstString.EmotionLabels, and OnItemClick sends that
 * position back as the "emotion" extra with Result.Ok, then closes. The caller stores the position
 * as EmotionTypeInt, so the array order must follow the emotion numbering.
 */
namespace Ixtelio.Droid
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Android.Support.V4.App;
    using Android.Support.V4.View;
    using Android.Support.V7.App;
    using Android.Support.V7.Widget;

    [Activity(ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
    public class EmotionSelectActivity : AppCompatActivity
    {
        /// <summary>
        /// A fixed eight-cell adapter; GetItem and GetItemId carry no data because the click
        /// handler uses only the position.
        /// </summary>
        class GridAdapter : BaseAdapter
        {
            private Context context;

            public GridAdapter(Context context)
            {
                this.context = context;
            }
            
            public override int Count {
                get {
                    // Must not exceed the length of the emotion resource and label arrays, or
                    // GetView indexes past them.
                    return 8;
                }
            }
            
            public override Java.Lang.Object GetItem (int position)
            {
                return null;
            }
            
            public override long GetItemId (int position)
            {
                return 0;
            }
            
            public override View GetView (int position, View convertView, ViewGroup parent)
            {
                // A recycled cell is reused, and both its icon and its label are set again for
                // every position, so no old content stays visible.
                if(convertView == null)
                {
                    var inflater = context.GetSystemService (Context.LayoutInflaterService) as LayoutInflater;
                    convertView = inflater.Inflate(Resource.Layout.fragment_select_emotions, parent, false);
                }
                
                var iconImageView = convertView.FindViewById<ImageView> (Resource.Id.emotionImageView);
                ImageUtility.SetResourceToImageView(context, iconImageView, Const.EmotionResourceIds[position]);
                
                var textView = convertView.FindViewById<TextView>(Resource.Id.emotionNameTextView);
                textView.Text = ConstString.EmotionLabels[position];

                return convertView;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.Title = ConstString.EmotionSelectTitle;
            this.SetContentView(Resource.Layout.activity_selectemotion);

            // ツールバー準備
            var toolbar = this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            this.SetSupportActionBar(toolbar);
            
            var gridView = this.FindViewById<GridView> (Resource.Id.gridView);
            gridView.Adapter = new GridAdapter(this);
            gridView.ItemClick += OnItemClick;
        }

        protected override void OnResume()
        {
            base.OnResume();
            
            AnalyticsManager.Instanse.SendScreen(AnalyticsManager.ScreenType.Feeling);
        }

        /// <summary>
        /// Leaving with Back sets no result, so the caller gets Canceled with no data, and
        /// EditNoteActivity ignores it.
        /// </summary>
        void OnItemClick (object sender, AdapterView.ItemClickEventArgs e)
        {
            var intent = new Intent();
            intent.PutExtra("emotion", e.Position);
            this.SetResult(Result.Ok, intent);
            this.Finish();
        }
    }
}
