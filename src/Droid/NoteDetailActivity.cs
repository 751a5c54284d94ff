/*
 * Shows one saved note in read-only form. Each OnResume reloads the note from DataManager by the
 * "itemId" extra, so changes made in EditNoteActivity appear on return. The edit menu item opens
 * EditNoteActivity with Type Edit and the note as a bundle. When the screen is opened with isNew
 * after a note is created, SaveDoneDialogFragment shows the note's emotion and can open a random
 * recommended section in SignpostDetailActivity. Bitmaps are released in OnStop and set again by
 * UpdateItem on resume.
 */
namespace Ixtelio.Droid
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Support.V4.App;
    using Android.Support.V4.View;
    using Android.Support.V7.App;
    using Android.Support.V7.Widget;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    [Activity(ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
    public class NoteDetailActivity : AppCompatActivity
    {
        /// <summary>
        /// Shown after a new note is saved; it reads the note id from the hosting activity's
        /// intent, not from its own arguments.
        /// </summary>
        public class SaveDoneDialogFragment : Android.Support.V4.App.DialogFragment
        {
            /// <summary>
            /// Kept so OnDismiss can release this view's bitmap.
            /// </summary>
            private ImageView emotionImage;
            
            public static void Show(Android.Support.V4.App.FragmentManager fm)
            {
                var dialog = new NoteDetailActivity.SaveDoneDialogFragment();
                dialog.Show(fm, "dialog");
            }


            public override Dialog OnCreateDialog(Bundle savedInstanceState)
            {
                var dialog = new Dialog(this.Activity);
                dialog.Window.RequestFeature(WindowFeatures.NoTitle);
                dialog.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                dialog.SetContentView(Resource.Layout.fragment_notedetail_savedone);

                // A missing extra gives id 0.
                var itemId = this.Activity.Intent.GetIntExtra ("itemId", 0);
                var item = DataManager.Instance.GetNoteItem(itemId);

                // 気持ち
                this.emotionImage = dialog.FindViewById<ImageView>(Resource.Id.emotionImageView);
                ImageUtility.SetNoteItemIcon(this.Activity, this.emotionImage, item);
                
                var emotionText = dialog.FindViewById<TextView>(Resource.Id.emotionTextView);
                emotionText.Text = item.EmotionLabel;

                // おすすめ表示
                var recommendedButton = dialog.FindViewById<Button>(Resource.Id.recommendedButton);
                recommendedButton.Click += (sender, e) => {
                    // Chooses a random section for the note's emotion type and passes it as the
                    // "Data" bundle, flagged as a recommendation.
                    var section= DataManager.Instance.SignpostData.GetRandomSection(item.EmotionType);
                    var bundle = BundleHelper.SignpostSectionDataToBundle(section);
                    var intent = new Intent(this.Activity, typeof(SignpostDetailActivity));
                    intent.PutExtra("Data", bundle);
                    intent.PutExtra("isRecomended", true);

                    // The dialog is dismissed before the new screen starts, so it does not stay
                    // behind it.
                    this.Dismiss();
                    this.StartActivity(intent);
                };
                
                // OKボタンでdismiss
                var closeButton = dialog.FindViewById<Button>(Resource.Id.okButton);
                closeButton.Click += (sender, e) => {
                    this.Dismiss();
                };
                
                return dialog;
            }

            /// <summary>
            /// Nulling the field after release keeps a second dismiss from releasing the image
            /// again.
            /// </summary>
            public override void OnDismiss(Android.Content.IDialogInterface dialog)
            {
                if (this.emotionImage != null)
                {
                    ImageUtility.DisposeImage(this.emotionImage);
                    this.emotionImage = null;
                }
 
                base.OnDismiss(dialog);
            }
        }

        private NoteItem item;
        private ImageView bgImage;
        private ImageView emotionImage;
        private ImageView selectedImage;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.activity_notedetail);

            // ツールバー準備
            var toolbar = this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            this.SetSupportActionBar(toolbar);

            this.emotionImage = this.FindViewById<ImageView>(Resource.Id.emotionImageView);
            this.selectedImage = this.FindViewById<ImageView>(Resource.Id.selectedImage);
            this.bgImage = this.FindViewById<ImageView>(Resource.Id.bgView);

            // Jelly Beanでのサロゲート対応 http://developer.android.com/sdk/api_diff/16/changes.html
            this.bgImage.SetLayerType(LayerType.Software, null);

            // isNew is set only by EditNoteActivity.FinishEdit after creating a note.
            var isNew = this.Intent.GetBooleanExtra("isNew", false);
            if (isNew && savedInstanceState == null)
            {
                // On recreation the dialog comes back from saved fragment state, so it is shown on
                // the first create only.
                NoteDetailActivity.SaveDoneDialogFragment.Show(this.SupportFragmentManager);
            }
        }

        /// <summary>
        /// UpdateItem in OnResume sets all three images again, so they are refilled when the screen
        /// returns.
        /// </summary>
        protected override void OnStop ()
        {
            // Bitmapのインスタンス解放
            ImageUtility.DisposeImage(this.bgImage);
            ImageUtility.DisposeImage(this.emotionImage);
            ImageUtility.DisposeImage(this.selectedImage);

            base.OnStop ();
        }

        protected override void OnResume()
        {
            base.OnResume();

            AnalyticsManager.Instanse.SendScreen(AnalyticsManager.ScreenType.NoteDetail);
            // Reloading here picks up edits made in EditNoteActivity.
            this.UpdateItem();
        }

        public override bool OnCreateOptionsMenu (IMenu menu)
        {
            // メニュー（編集）
            var menuItem = menu.Add (ConstString.Edit);

            // Always shown in the toolbar, with its text label.
            menuItem.SetShowAsAction (ShowAsAction.Always | ShowAsAction.WithText);

            menuItem.SetTitle (ConstString.Edit);

            return true;
        }

        /// <summary>
        /// Does not check which item was chosen; edit is the only item this activity adds.
        /// </summary>
        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            var intent = new Intent(this, typeof(EditNoteActivity));
            intent.PutExtra ("Type", (int)EditNoteActivity.WriteType.Edit);
            // EditNoteActivity.LoadState reads these same "Type" and "Item" keys.
            intent.PutExtra ("Item", BundleHelper.NoteItemToBundle(this.item));

            this.StartActivity(intent);
            return true;
        }

        private void UpdateItem()
        {
            // A missing extra gives id 0.
            var itemId = this.Intent.GetIntExtra ("itemId", 0);
            this.item = DataManager.Instance.GetNoteItem(itemId);

            this.Title = item.Date.ToString("yyyy.MM.dd");

            this.FindViewById<TextView>(Resource.Id.emotionTextView).Text = item.EmotionLabel;
            this.FindViewById<TextView>(Resource.Id.answer0TextView).Text = item.Answer0;
            this.FindViewById<TextView>(Resource.Id.answer1TextView).Text = item.Answer1;
            this.FindViewById<TextView>(Resource.Id.answer2TextView).Text = item.Answer2;
            this.FindViewById<TextView>(Resource.Id.question2TextView).Text = item.EmotionQuestion;
            ImageUtility.SetNoteItemIcon(this, this.emotionImage, item);
            ImageUtility.SetNoteItemBG(this, bgImage, item);

            // A note with a stored photo shows it; otherwise the nophoto drawable is shown.
            if (item.HasImage)
            {
                this.selectedImage.SetImageBitmap(ImageUtility.LoadItemImage(item));
            }
            else
            {
                ImageUtility.SetResourceToImageView(this, this.selectedImage, Resource.Drawable.nophoto);
            }
        }
    }
}
