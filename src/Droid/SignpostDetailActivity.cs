/*
 * Shows one talk from the shared SignpostData. The talk arrives as a bundle in the Data extra and
 * is swapped for the list's own object. ShowSection then fills the texts, marks the talk read and
 * enables previous and next. The play button makes an AudioPlayer for the current talk when first
 * needed and toggles between play and pause; ticks and completion arrive through OnPlayerUpdate
 * and OnPlayerComplete, which move to the UI thread. StopVoice runs on pause and on every change
 * of talk, unhooking and releasing the player so it never outlives its talk or the visible screen.
 */
namespace Ixtelio.Droid
{
    using Android.App;
    using Android.OS;
    using Android.Support.V7.App;
    using Android.Widget;

    /// <summary>
    /// 道しるべの話の画面。本文、前後の話への移動、音声の再生。
    /// </summary>
    [Activity(ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
    public class SignpostDetailActivity : AppCompatActivity
    {
        /// <summary>
        /// The talk on screen, set only in ShowSection and read by the previous, next and play
        /// handlers.
        /// </summary>
        private SignpostData.SectionData section;
        /// <summary>
        /// Null until the first play press, and again after each StopVoice.
        /// </summary>
        private AudioPlayer player;
        private TextView chapterSectionTextView;
        private TextView titleTextView;
        private TextView textTextView;
        private Button prevButton;
        private Button nextButton;
        private Button playButton;
        private ProgressBar progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.activity_signpostdetail);

            // ツールバー準備
            var toolbar = this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            this.SetSupportActionBar(toolbar);

            // NoteDetailActivity's recommended button sets "isRecomended"; the list does not.
            var isRecomended = this.Intent.GetBooleanExtra("isRecomended", false);
            this.Title = isRecomended ? ConstString.SignpostTitleForRecomend : ConstString.SignpostTitle;

            this.chapterSectionTextView = this.FindViewById<TextView>(Resource.Id.chapterSectionTextView);
            this.titleTextView = this.FindViewById<TextView>(Resource.Id.titleTextView);
            this.textTextView = this.FindViewById<TextView>(Resource.Id.textTextView);
            this.prevButton = this.FindViewById<Button>(Resource.Id.prevButton);
            this.nextButton = this.FindViewById<Button>(Resource.Id.nextButton);
            this.playButton = this.FindViewById<Button>(Resource.Id.playButton);
            this.progressBar = this.FindViewById<ProgressBar>(Resource.Id.progressBar);
            // The bar runs from 0 to 100 to match OnPlayerUpdate's timeRate * 100; for example, a
            // rate of 0.37 gives 37.
            this.progressBar.Max = 100;

            var signpostData = DataManager.Instance.SignpostData;

            // 前後の話へ
            this.prevButton.Click += (sender, e) => {
                // A null result leaves the screen as it is, because ShowSection returns early on
                // null.
                this.ShowSection(signpostData.GetPrevSection(this.section));
            };
            this.nextButton.Click += (sender, e) => {
                this.ShowSection(signpostData.GetNextSection(this.section));
            };

            // 再生・一時停止
            this.playButton.Click += (sender, e) => {
                if (this.player == null)
                {
                    // Built on the first press after creation or after StopVoice, for the talk
                    // shown at that moment.
                    this.player = new AudioPlayer(this, this.section.FileName);
                    this.player.OnUpdate += this.OnPlayerUpdate;
                    this.player.OnComplete += this.OnPlayerComplete;
                }

                // A playing player pauses; otherwise Play continues. After completion the position
                // is already back at zero, because AudioPlayer seeks there when it finishes.
                if (this.player.IsPlaying)
                {
                    this.player.Pause();
                }
                else
                {
                    this.player.Play();
                }
                // The label is refreshed at once rather than waiting for a player event.
                this.UpdatePlayButton();
            };

            // The bundle is a copy; the list's own object is looked up so that previous and next
            // can find it.
            var data = BundleHelper.BundleToSignpostSectionData(this.Intent.GetBundleExtra("Data"));
            // Falls back to the bundle's copy when no talk with that chapter and section is found.
            this.ShowSection(signpostData.FindSectionByNumber(data.Chapter, data.Section) ?? data);
        }

        protected override void OnResume()
        {
            base.OnResume();

            AnalyticsManager.Instanse.SendScreen(AnalyticsManager.ScreenType.SignpostDetail);
        }

        protected override void OnPause()
        {
            // 画面を離れたら音声を止める
            this.StopVoice();

            base.OnPause();
        }

        private void ShowSection(SignpostData.SectionData data)
        {
            // Null means there is no talk to move to, so the current talk and its audio stay as
            // they are; this check comes before StopVoice for that reason.
            if (data == null)
            {
                return;
            }

            // 別の話に移るときは音声を止める
            this.StopVoice();
            this.section = data;

            this.chapterSectionTextView.Text = data.ChapterSectionText;
            this.titleTextView.Text = data.Title;
            this.textTextView.Text = data.Text;

            // 既読にする
            DataManager.Instance.AddReadSignpost(data.Chapter, data.Section);

            // Recomputed for each talk shown, so the buttons follow its place in the list.
            var signpostData = DataManager.Instance.SignpostData;
            this.prevButton.Enabled = signpostData.HasPrevSection(data);
            this.nextButton.Enabled = signpostData.HasNextSection(data);
        }

        /// <summary>
        /// Frees the player; the next play makes a new one for the current talk, from its start.
        /// </summary>
        private void StopVoice()
        {
            if (this.player != null)
            {
                // The handlers are removed before Release so that later events from this player
                // are ignored. OnPlayerUpdate also compares the player, which covers ticks already
                // queued.
                this.player.OnUpdate -= this.OnPlayerUpdate;
                this.player.OnComplete -= this.OnPlayerComplete;
                this.player.Release();
                // Null makes the next play press build a fresh player.
                this.player = null;
            }
            // Reset even when there was no player, so every talk shown starts with the bar at
            // zero.
            this.progressBar.Progress = 0;
            this.UpdatePlayButton();
        }

        private void UpdatePlayButton()
        {
            // Reads pause only while a player exists and is playing; with no player it reads play.
            this.playButton.Text = (this.player != null && this.player.IsPlaying) ? "一時停止" : "再生";
        }

        /// <summary>
        /// Comes on the timer's thread. A tick that arrives after a pause, a stop or the end is
        /// dropped, so the bar holds where it was.
        /// </summary>
        private void OnPlayerUpdate(BaseAudioPlayer player, float timeRate)
        {
            this.RunOnUiThread(() => {
                if (player == this.player && player.IsPlaying)
                {
                    // The cast truncates: a rate of 0.25 sets 25, and 0.999 gives 99.
                    this.progressBar.Progress = (int)(timeRate * 100);
                }
            });
        }

        private void OnPlayerComplete(BaseAudioPlayer player)
        {
            // Unlike ticks, completion is not matched against this.player. It resets the bar, and
            // because the finished player is no longer playing, the label returns to play.
            this.RunOnUiThread(() => {
                this.progressBar.Progress = 0;
                this.UpdatePlayButton();
            });
        }
    }
}
