/*
 * Lets the user create a note or edit an existing one. LoadState picks the write type and NoteItem
 * from saved state or the launching intent, and keeps the photo as a separate bitmap in
 * selectedImage. UpdateView redraws every view from type, item and selectedImage. Text edits go
 * straight into item, while the emotion and the photo come back through OnActivityResult and
 * through dialog clicks, which are routed by request code. FinishEdit checks item.IsValid, and
 * SaveItem stores the note and its photo; a new note then opens NoteDetailActivity, and an edited
 * one just closes.
 */
namespace Ixtelio.Droid
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using Android.Support.V4.App;
    using Android.Support.V4.View;
    using Android.Support.V7.App;
    using Android.Support.V7.Widget;
    using Android.Util;

    /// <summary>
    /// StateVisible opens the keyboard when the screen appears, and AdjustPan pans the window
    /// instead of resizing it to keep the focused field visible.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.StateVisible | SoftInput.AdjustPan, ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
    public class EditNoteActivity : AppCompatActivity, CommonDialogFragment.IClickListener
    {
        /// <summary>
        /// ダイアログで使用する定数一覧
        /// </summary>
        enum DialogCode
        {
            NoEmotionAlert,
            EmotionChangeAlert,
            ImageEditSelector,
        }

        /// <summary>
        /// Request codes for StartActivityForResult that OnActivityResult casts back.
        /// </summary>
        private enum ActivityCode
        {
            SelectEmotion = 0,
            SelectImage = 1,
        }

        /// <summary>
        /// Sent as an int under the "Type" extra; NoteDetailActivity sends Edit, and a missing
        /// extra means Create.
        /// </summary>
        public enum WriteType
        {
            Create,
            Edit,
        }

        /// <summary>
        /// Chooses the titles and labels, whether changing the emotion asks first, and where
        /// FinishEdit goes.
        /// </summary>
        private WriteType type;
        /// <summary>
        /// The text handlers write into this object on every change, so it always holds the current
        /// answers.
        /// </summary>
        private NoteItem item;
        /// <summary>
        /// The photo being edited, kept outside item until SaveItem; null means "no photo", and
        /// saving with null removes the stored image. Each replaced bitmap is recycled first.
        /// </summary>
        private Bitmap selectedImage;
        private ImageView bgView;
        private TextView titleTextView;
        private TextView descriptionTextView;
        private ViewGroup emotionArea;
        private TextView emotionTextView;
        private ImageView emotionImageView;
        private CustomEditText answer0TextView;
        private CustomEditText answer1TextView;
        private CustomEditText answer2TextView;
        private TextView question2TextView;
        private ViewGroup imageArea;
        private ImageView selectedImageView;
        private Button saveButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This must come before UpdateView and before the text handlers are attached, since
            // both use item and type.
            this.LoadState(savedInstanceState);

            this.SetContentView(Resource.Layout.activity_editpage);

            // ツールバー準備
            var toolbar = this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            this.SetSupportActionBar(toolbar);

            // ビューを準備
            bgView = this.FindViewById<ImageView>(Resource.Id.bgView);
            titleTextView = this.FindViewById<TextView>(Resource.Id.titleTextView);
            descriptionTextView = this.FindViewById<TextView>(Resource.Id.descriptionTextView);
            emotionArea = this.FindViewById<ViewGroup>(Resource.Id.emotionArea);
            emotionTextView = this.FindViewById<TextView>(Resource.Id.emotionTextView);
            emotionImageView = this.FindViewById<ImageView>(Resource.Id.emotionImageView);
            answer0TextView = this.FindViewById<CustomEditText>(Resource.Id.answer0TextView);
            answer1TextView = this.FindViewById<CustomEditText>(Resource.Id.answer1TextView);
            answer2TextView = this.FindViewById<CustomEditText>(Resource.Id.answer2TextView);
            question2TextView = this.FindViewById<TextView>(Resource.Id.question2TextView);
            imageArea = this.FindViewById<ViewGroup>(Resource.Id.imageArea);
            selectedImageView = this.FindViewById<ImageView>(Resource.Id.selectedImage);
            saveButton = this.FindViewById<Button>(Resource.Id.saveButton);

            // Jelly Beanでのサロゲート対応 http://developer.android.com/sdk/api_diff/16/changes.html
            bgView.SetLayerType(LayerType.Software, null);
            selectedImageView.SetLayerType(LayerType.Software, null);

            // スクロール
            var inputMethodManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);
            var scrollArea = this.FindViewById<CustomScrollView> (Resource.Id.scrollArea);
            // Touching the scroll area closes the keyboard and moves focus to the scroll view,
            // away from the edit fields.
            scrollArea.OnTouch += (e) => {
                inputMethodManager.HideSoftInputFromWindow(scrollArea.WindowToken, HideSoftInputFlags.NotAlways);
                scrollArea.RequestFocus();
            };

            // 入力エリア
            answer0TextView.TextChanged += (sender, e) => {
                item.Answer0 = answer0TextView.Text;
            };
            answer0TextView.ParentScrollView = scrollArea;
            answer1TextView.TextChanged += (sender, e) => {
                item.Answer1 = answer1TextView.Text;
            };
            answer1TextView.ParentScrollView = scrollArea;
            answer2TextView.TextChanged += (sender, e) => {
                item.Answer2 = answer2TextView.Text;
            };
            answer2TextView.ParentScrollView = scrollArea;

            // 保存ボタンのクリック
            saveButton.Click +=  (sender, e) => {
                this.FinishEdit();
            };

            // 「きぶん」をクリック
            emotionArea.Click += (sender, e) => {
                // A new note goes straight to emotion selection; an existing note first asks for
                // confirmation, and the answer arrives as EmotionChangeAlert.
                if (type == WriteType.Create)
                {
                    // 新規作成は確認しない
                    this.StartActivityForResult(typeof(EmotionSelectActivity), (int)ActivityCode.SelectEmotion);
                }
                else
                {
                    // 過去ノートの編集は確認して
                    TwoButtonDialogFragment.Show(this.SupportFragmentManager,
                        (int)DialogCode.EmotionChangeAlert,
                        ConstString.EditNoteFeelingChangeAlertTitle,
                        ConstString.EditNoteFeelingChangeAlertMessage,
                        ConstString.OK,
                        ConstString.Cancel,
                        null);
                }
            };

            // 写真をクリック
            imageArea.Click += (sender, e) => {
                // The choice rests on item.HasImage, which only LoadState's item and SaveItem set,
                // not on whether a photo is on screen.
                if (!item.HasImage)
                {
                    this.OpenImagePicker();
                }
                else
                {
                    // The order of these items gives the indices handled by
                    // OnImageEditSelectorClick: 0 change, 1 delete, 2 cancel.
                    SelectDialogFragment.Show(this.SupportFragmentManager,
                        (int)DialogCode.ImageEditSelector,
                        ConstString.EditNoteImageChangeTitle,
                        new string[] {ConstString.EditNoteImageChangeChange, ConstString.EditNoteImageChangeDelete, ConstString.Cancel},
                        null);
                }
            };

            this.UpdateView();

            // 初めて開いたとき
            if (!DataManager.Instance.TutorialFlag2)
            {
                DataManager.Instance.TutorialFlag2 = true;
                EditNoteActivity.FirstEditDialog.Show(this.SupportFragmentManager);
            }
        }

        protected override void OnResume ()
        {
            base.OnResume ();

            AnalyticsManager.Instanse.SendScreen(AnalyticsManager.ScreenType.EditNote);
            // OnStop released the background and emotion bitmaps, so this redraw puts them back
            // when the screen comes back.
            this.UpdateView();
        }

        protected override void OnStop ()
        {
            // Bitmapインスタンスの解放
            ImageUtility.DisposeImage(bgView);
            ImageUtility.DisposeImage(emotionImageView);

            base.OnStop ();
        }

        protected override void OnDestroy ()
        {
            // Bitmapインスタンスの解放
            ImageUtility.DisposeImage(selectedImageView);

            base.OnDestroy ();
        }

        protected override void OnSaveInstanceState (Bundle outState)
        {
            base.OnSaveInstanceState (outState);

            // 必要そうなのを保存
            outState.PutInt("Type", (int)this.type);
            // Saves the item as it is now, including unsaved answers and emotion, so LoadState
            // prefers it over the intent's copy.
            var bundle = BundleHelper.NoteItemToBundle(this.item);
            outState.PutBundle("Item", bundle);
            // A picked but unsaved photo survives rotation in a cache file, since the state is too
            // small for the bitmap itself; LoadState reads the file's path under the same key.
            if (this.selectedImage != null)
            {
                // A fixed file name, so each save overwrites the previous cached photo.
                var path = System.IO.Path.Combine(CommonPath.CachePath, "SelectedImage.png");
                using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Create))
                {
                    this.selectedImage.Compress(Bitmap.CompressFormat.Png, 100, fs);
                }
                outState.PutString("SelectedImage", path);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Request codes other than the two known ones are ignored.
            var activityCode = (ActivityCode)requestCode;
            if (activityCode == ActivityCode.SelectImage)
            {
                // 画像を選択した結果
                this.OnSelectImage(resultCode, data);
            }
            else if (activityCode == ActivityCode.SelectEmotion)
            {
                // きぶんを選択した結果
                this.OnSelectEmotion(resultCode, data);
            }
        }

        /// <summary>
        /// The type and the item are each taken from saved state first, then from the intent, then
        /// a default (Create, or an empty NoteItem).
        /// </summary>
        private void LoadState(Bundle savedInstanceState)
        {
            // 編集か新規の混道
            if (savedInstanceState != null)
            {
                this.type = (WriteType)savedInstanceState.GetInt("Type");
            }
            else if (this.Intent != null)
            {
                // An intent with no "Type" extra gives Create.
                this.type = (WriteType)this.Intent.GetIntExtra("Type", (int)WriteType.Create);
            }
            else
            {
                this.type = WriteType.Create;
            }

            // 編集中のアイテム
            Bundle bundle = null;
            this.item = null;
            if (savedInstanceState != null)
            {
                bundle = savedInstanceState.GetBundle("Item");
            }

            // On a first start there is no saved state, so the item comes from the intent that
            // NoteDetailActivity or another caller filled in.
            if (bundle == null)
            {
                bundle = this.Intent.GetBundleExtra("Item");
            }

            this.item = bundle != null ? BundleHelper.BundleToNoteItem(bundle) : new NoteItem();
            
            // 画像を指定
            if (this.selectedImage != null)
            {
                this.selectedImage.Recycle();
                this.selectedImage = null;
            }

            if (savedInstanceState != null)
            {
                // After restore the saved photo file is used even if item.HasImage is true, so a
                // deleted or re-picked photo is not brought back from storage.
                var path = savedInstanceState.GetString("SelectedImage");
                // A null path means no photo was pending when the state was saved, so the restored
                // screen shows none.
                this.selectedImage = path != null ? BitmapFactory.DecodeFile(path, null) : null;
            }
            else
            {
                // On a fresh open, a stored photo is loaded only when the note says it has one.
                if (item.HasImage)
                {
                    this.selectedImage = ImageUtility.LoadItemImage(item);
                }
            }
        }

        /// <summary>
        /// Overwrites every view on each call, so it can be called after any change to type, item
        /// or selectedImage.
        /// </summary>
        private void UpdateView()
        {
            this.Title = (this.type == WriteType.Create) ? ConstString.EditNoteTitleForCreate : ConstString.EditNoteTitleForEdit;
            // The date is shown as year.month.day with zero-padded month and day.
            titleTextView.Text = string.Format (ConstString.EditNoteTitleFormat, item.Date.ToString("yyyy.MM.dd"));
            descriptionTextView.Text = (this.type == WriteType.Create) ? ConstString.EditNoteDescriptsionForCreate : ConstString.EditNoteDescriptsionForEdit;
            saveButton.Text = (this.type == WriteType.Create) ? ConstString.EditNoteSaveLabelForCreate : ConstString.EditNoteSaveLabelForEdit;

            // An unknown emotion uses the default background; otherwise EmotionTypeInt indexes
            // Const.EmotionBgResourceIds.
            var bgResourceId = item.EmotionType == EmotionType.Unknown ? Resource.Drawable.bg_emotion0 : Const.EmotionBgResourceIds[item.EmotionTypeInt];
            ImageUtility.SetResourceToImageView(this, bgView, bgResourceId);

            emotionTextView.Text = item.EmotionType != EmotionType.Unknown ? item.EmotionLabel : ConstString.EditNoteUnknownFeeling;
            var emotionResourceId = item.EmotionType != EmotionType.Unknown ? Const.EmotionResourceIds[item.EmotionTypeInt] : Const.EmotionPlaceholderResourceId;
            ImageUtility.SetResourceToImageView(this, emotionImageView, emotionResourceId);

            answer0TextView.Text = item.Answer0;
            answer1TextView.Text = item.Answer1;
            answer2TextView.Text = item.Answer2;
            question2TextView.Text = item.EmotionQuestion;
            // With no photo, the camera drawable is shown as a placeholder.
            if (this.selectedImage != null)
            {
                selectedImageView.SetImageBitmap(this.selectedImage);
            }
            else
            {
                ImageUtility.SetResourceToImageView(this, selectedImageView, Resource.Drawable.camera);
            }
        }

        /// <summary>
        /// Asks for a local image picker; the result comes back to OnActivityResult under
        /// SelectImage.
        /// </summary>
        private void OpenImagePicker()
        {
            // ギャラリーを起動
            var intent = new Intent(Intent.ActionPick);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraLocalOnly, true);
            this.StartActivityForResult(intent, (int)ActivityCode.SelectImage);
        }

        /// <summary>
        /// On cancel or failure the current photo is kept; the view is redrawn either way.
        /// </summary>
        private void OnSelectImage(Result resultCode, Intent data)
        {
            // 成功かチェック
            if (resultCode != Result.Ok)
            {
                System.Console.WriteLine("### Failed to select image.");
            }
            else
            {
                // イメージのLoad
                if (this.selectedImage != null)
                {
                    this.selectedImage.Recycle();
                    this.selectedImage = null;
                }

                // The picked image is loaded at most Const.NoteImageMaxWidth wide.
                this.selectedImage = ImageUtility.LoadFromUri(this, data.Data, (int)Const.NoteImageMaxWidth);
            }

            this.UpdateView();
        }

        /// <summary>
        /// which is the zero-based index in the selector list; 2 (cancel) does nothing.
        /// </summary>
        private void OnImageEditSelectorClick(int which)
        {
            if (which == 0)
            {
                // 選び直す
                this.OpenImagePicker();
            }
            else if (which == 1)
            {
                // 削除
                if (this.selectedImage != null)
                {
                    // Only the bitmap in memory is dropped; the stored image is deleted when
                    // SaveItem runs with selectedImage null.
                    this.selectedImage.Recycle();
                    this.selectedImage = null;
                }

                this.UpdateView();
            }
        }

        /// <summary>
        /// The extra is the grid position from EmotionSelectActivity, so the position order must
        /// match EmotionTypeInt; a result that is not Ok, or has no data, leaves the emotion
        /// unchanged.
        /// </summary>
        public void OnSelectEmotion(Result resultCode, Intent data)
        {
            // 成功かチェック
            if (resultCode == Result.Ok && data != null)
            {
                this.item.EmotionTypeInt = data.GetIntExtra("emotion", 0);
                this.UpdateView();
            }
        }

        /// <summary>
        /// e.requestCode is the DialogCode given to Show, and e.orgArgs.Which is a DialogButtonType
        /// for the button dialogs or an item index for the selector.
        /// </summary>
        public void OnDialogElementClick (object sender, CommonDialogFragment.ClickEventArgs e)
        {
            var code = (DialogCode)e.requestCode;
            switch (code)
            {
                // This alert has only an OK button, so there is nothing to do.
                case DialogCode.NoEmotionAlert:
                    // 気持ち未入力
                    break;
                case DialogCode.EmotionChangeAlert:
                    // 「気持ち」を変更
                    if (e.orgArgs.Which == (int)DialogButtonType.Positive)
                    {
                        this.StartActivityForResult(typeof(EmotionSelectActivity), (int)ActivityCode.SelectEmotion);
                    }
                    break;
                case DialogCode.ImageEditSelector:
                    // 写真の編集
                    this.OnImageEditSelectorClick(e.orgArgs.Which);
                    break;
                default:
                    break;
            }

            Console.WriteLine("OnDialogElementClick : " + code.ToString());
        }
        
        /// <summary>
        /// A full-screen tutorial dialog with no title bar, closed by its close button.
        /// </summary>
        public class FirstEditDialog : Android.Support.V4.App.DialogFragment
        {
            public static void Show(Android.Support.V4.App.FragmentManager fm)
            {
                var dialog = new FirstEditDialog();
                dialog.Show(fm, "dialog");
            }

            public override Dialog OnCreateDialog(Bundle savedInstanceState)
            {
                var dialog = new Dialog(this.Activity);
                // RequestFeature has to be called before SetContentView, or the platform throws.
                dialog.Window.RequestFeature(WindowFeatures.NoTitle);
                dialog.Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
                dialog.SetContentView(Resource.Layout.fragment_editpage_first);

                var closeButton = dialog.FindViewById<ImageView>(Resource.Id.closeButton);
                closeButton.Click += (sender, e) => {
                    this.Dismiss();
                };
                
                return dialog;
            }
        }

        /// <summary>
        /// When item.IsValid is false nothing is saved and a one-button alert is shown; otherwise
        /// the note is saved and the screen closes.
        /// </summary>
        private void FinishEdit()
        {
            if (item.IsValid)
            {
                this.SaveItem();

                if (this.type == WriteType.Create)
                {
                    // 新規作成
                    var newIntent = new Intent(this, typeof(NoteDetailActivity));
                    // 保存した情報をもとに開く
                    newIntent.PutExtra("itemId", item.Id);
                    newIntent.PutExtra("isNew", true);
                    // Finishing first keeps the editor out of the back stack, so Back from the
                    // detail screen skips it.
                    this.Finish();
                    this.StartActivity(newIntent);
                }
                else
                {
                    // 編集のみの場合は終了のみで、ダイアログは出さない
                    this.Finish();
                }
            }
            else
            {
                // 入力不足
                OneButtonDialogFragment.Show(this.SupportFragmentManager,
                    (int)DialogCode.NoEmotionAlert,
                    ConstString.EditNoteNoFeelingAlertTitle,
                    ConstString.EditNoteNoFeelingAlertMessage,
                    ConstString.OK,
                    null);
            }
        }

        /// <summary>
        /// With no photo, the image flag is cleared and the stored file deleted before the single
        /// save. With a photo, the item is saved, then the image, and only if SaveItemImage returns
        /// true is HasImage set and the item saved a second time; a failed image save leaves
        /// HasImage as it was.
        /// </summary>
        private void SaveItem()
        {
            // 写真
            if (this.selectedImage == null)
            {
                // 削除されていたら無効化して、写真を消す
                item.HasImage = false;
                ImageUtility.DeleteItemImage(item);
            }

            DataManager.Instance.SaveNoteItem(item);

            // 写真があったら保存してもう一度登録
            if (this.selectedImage != null)
            {
                if (ImageUtility.SaveItemImage(item, this.selectedImage))
                {
                    item.HasImage = true;
                    DataManager.Instance.SaveNoteItem(item);
                }
            }
        }
    }
}
