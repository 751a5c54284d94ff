/*
 * Shows a four-page swipeable tutorial: a ViewPager of images, a title and message pair below it,
 * prev/next arrows, a dot indicator and a skip/close button. Every page change funnels into the
 * pager's scroll-state events. Dragging runs OnScrollStart, which dims the labels. Reaching idle
 * runs OnScrollEnd, which refreshes the indicator, skip button, arrows and texts from
 * pager.CurrentItem and fades the labels back in. Arrow taps and flings on the message text go
 * through ChangePage, which sets the page and calls OnScrollStart itself. The shared isScrolling
 * flag drops further page requests until the current change reaches idle.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Support.V7;
using Android.Runtime;
using Android.OS;
using Android.Util;

namespace Ixtelio.Droid
{
	using Color = Android.Graphics.Color;

	[Activity (ScreenOrientation = ScreenOrientation.Portrait)]
	public class DescriptionActivity : Android.Support.V7.App.AppCompatActivity
	{
		private Android.Support.V4.View.ViewPager pager;
		private TextView titleTextView;
		private TextView contentTextView;
		private TextView prevArrowTextView;
		private TextView nextArrowTextView;
		private Button	skipButton;
		private CircleIndicator indicator;

		/// <summary>
		/// Set from the start of a page change until the pager reports idle; ChangePage ignores
		/// requests while it is true, so rapid arrow taps or flings cannot stack page changes
		/// mid-animation.
		/// </summary>
		private bool isScrolling = false;

		// フェードイン・アウトの時間
		private const long AlphaDuration = 200; // ms

		// フェードイン・アウトの閾値
		private const float AlphaTarget = 0.5f;

		/// <summary>
		/// Turns fast horizontal flings on a view into two callbacks, so the message text can be
		/// swiped like the pager itself.
		/// </summary>
		class FlickListener : GestureDetector.SimpleOnGestureListener, View.IOnTouchListener
		{
			public event System.Action OnFlickRight;
			public event System.Action OnFlickLeft;
			GestureDetector detector;

			public FlickListener(System.Action onFlickRight, System.Action onFlickLeft)
			{
				detector = new GestureDetector(this);
				this.OnFlickRight += onFlickRight;
				this.OnFlickLeft += onFlickLeft;
			}

			public bool OnTouch(View v, MotionEvent e)
			{
				// Every event is fed to the detector so it can recognise flings; the returned
				// value is the negation of the detector's result.
				return ! detector.OnTouchEvent(e);
			}

			public override bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
			{
				// Velocity is in pixels per second; only a horizontal fling faster than 500 in
				// either direction fires a callback. A rightward fling (positive velocity) calls
				// the first constructor argument.
				float threshold = 500;
				if(velocityX > threshold)
				{
					if(OnFlickRight != null)
					{
						OnFlickRight();
					}
				}
				if(velocityX < -threshold)
				{
					if(OnFlickLeft != null)
					{
						OnFlickLeft();
					}
				}
				// The base implementation reports the fling as unhandled, so the return value does
				// not depend on whether a callback ran.
				return base.OnFling (e1, e2, velocityX, velocityY);
			}
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.Description);

			var toolBar	= this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolBar);
			SetSupportActionBar(toolBar);

			titleTextView = this.FindViewById<TextView>(Resource.Id.descrption_title);

			// The fling listener receives PrevPage then NextPage, so flinging right on the message
			// goes back a page and flinging left goes forward.
			contentTextView = this.FindViewById<TextView>(Resource.Id.descrption_content);

			// ラベルにフリック中はタッチ判定を無視するフリックリスナー
			contentTextView.SetOnTouchListener(
				new FlickListener(PrevPage, NextPage));

			// 前ページへ
			prevArrowTextView = this.FindViewById<TextView>(Resource.Id.prevArrowTextView);
			prevArrowTextView.Click += delegate {
				PrevPage();
			};

			// 次ページへ
			nextArrowTextView = this.FindViewById<TextView>(Resource.Id.nextArrowTextView);
			nextArrowTextView.Click += delegate {
				NextPage();
			};

			// スキップ
			skipButton = this.FindViewById<Button>(Resource.Id.skipButton);
			skipButton.Click += delegate {
				this.Finish();
			};

			// ページビュー
			pager = this.FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.descriptionPager);
			// The adapter must be assigned before the indicator below reads pager.Adapter.Count.
			pager.Adapter = new DescriptionPageAdapter(this);
			// Only dragging and idle are handled; settling is ignored, so a change starts either
			// from a user drag or from ChangePage, and always ends at idle.
			pager.PageScrollStateChanged +=  delegate(object sender, Android.Support.V4.View.ViewPager.PageScrollStateChangedEventArgs e) { 
				if (e.State == Android.Support.V4.View.ViewPager.ScrollStateDragging) {
					OnScrollStart ();
				} else if (e.State == Android.Support.V4.View.ViewPager.ScrollStateIdle) {
					OnScrollEnd();
				}
			};

			// ページインジケータ
			indicator = this.FindViewById<CircleIndicator>(Resource.Id.indicator);
			// One dot per adapter page, four in total.
			indicator.Length = pager.Adapter.Count;
			// Both values are in dp; CircleIndicator multiplies them by screen density when
			// measuring and drawing.
			indicator.Distance = 20;
			indicator.Radius = 5;

			this.Title = ConstString.DescriptionScreenTitle;

			// Arrows and texts are set for page 0 here, but the skip button is not, so it keeps
			// its layout appearance until the first scroll ends.
			UpdateArrowButton();
			UpdateLabels();
		}

		protected override void OnResume()
		{
			base.OnResume ();

			// Runs on every return to the foreground, not just the first start, so one screen view
			// is reported each time.
			AnalyticsManager.Instanse.SendScreen (AnalyticsManager.ScreenType.Description);
		}

		void OnScrollStart()
		{
			isScrolling = true;
			PauseLabels ();
		}

		void OnScrollEnd()
		{
			isScrolling = false;

			// The Position setter invalidates the indicator, so the highlighted dot moves
			// immediately.
			indicator.Position = pager.CurrentItem;

			UpdateSkipButton();
			UpdateArrowButton();
			UpdateLabels();
			// Texts are swapped while the labels are still at half opacity, then faded to full, so
			// the new page's text fades in.
			ResumeLabels();
		}

		/// <summary>
		/// スキップボタンの表示を更新する。
		/// </summary>
		void UpdateSkipButton()
		{
			// スキップボタンの表示更新
			bool isEnd = pager.CurrentItem == pager.Adapter.Count - 1;

			// Only on the last page (index 3 of 4) does the button read close with an orange
			// background; every other page shows later with green.
			skipButton.Text = isEnd ? ConstString.DescriptionButtonTitleClose : ConstString.DescriptionButtonTitleLater;

			int skipBgResourceId = isEnd ? Resource.Color.orange : Resource.Color.green;

			// The background is then cast to GradientDrawable and recoloured, so the layout must
			// give the button a shape drawable or the cast throws.
			Color skipBgColor = Resources.GetColor(skipBgResourceId);

			((GradientDrawable)skipButton.Background).SetColor(skipBgColor);
		}

		/// <summary>
		/// 更新ラベルを更新する。
		/// </summary>
		void UpdateLabels()
		{
			// Both arrays are indexed by page, so each needs at least as many entries as the
			// adapter's Count.
			titleTextView.Text = ConstString.DescriptionTitles[pager.CurrentItem];
			contentTextView.Text = ConstString.DescriptionMessages[pager.CurrentItem];
		}
			
		/// <summary>
		/// 矢印をアクティブに。
		/// </summary>
		void UpdateArrowButton()
		{
			// 移動できる方向はメインカラーに設定
			// 端ではグレーカラー
				Color prevColor = (pager.CurrentItem > 0 ?
				Const.MainColor.ToColor() : Const.GrayColor.ToColor());

			// Example: page 0 gives a grey prev arrow and a main-colour next arrow; page 3 gives
			// main-colour prev and grey next.
			Color nextColor = (pager.CurrentItem < pager.Adapter.Count - 1
				? Const.MainColor.ToColor() : Const.GrayColor.ToColor());

			prevArrowTextView.SetTextColor(prevColor);
			nextArrowTextView.SetTextColor(nextColor);
		}

		void PauseLabels()
		{
			// FillAfter keeps the labels at 0.5 opacity after the 200 ms fade, so they stay dimmed
			// until ResumeLabels runs.
			AlphaFade (titleTextView, 1.0f, AlphaTarget, AlphaDuration);
			AlphaFade (contentTextView, 1.0f, AlphaTarget, AlphaDuration);
		}

		void ResumeLabels()
		{
			AlphaFade (titleTextView, AlphaTarget, 1.0f, AlphaDuration);
			AlphaFade (contentTextView, AlphaTarget, 1.0f, AlphaDuration);
		}

		/// <summary>
		/// アルファ値をフェードさせる。
		/// </summary>
		/// <param name="view">View.</param>
		/// <param name="before">Before.</param>
		/// <param name="after">After.</param>
		/// <param name="duration">Duration.</param>
		void AlphaFade(View view, float before, float after, long duration)
		{
			// The animation changes only how the view is drawn, not its Alpha property; FillAfter
			// holds the last frame, and StartAnimation replaces any fade already running on the
			// view.
			var alpha = new AlphaAnimation(before, after){
				Duration = duration,
				FillAfter = true
			};

			view.StartAnimation(alpha);
		}

		/// <summary>
		/// 次のページに遷移する。
		/// </summary>
		void NextPage()
		{
			// On the last page the index reaches Count and nothing happens; PrevPage likewise does
			// nothing on page 0.
			int index = pager.CurrentItem + 1;

			if(index < pager.Adapter.Count)
			{
				ChangePage(index);
			}
		}

		/// <summary>
		/// 前のページに遷移する。
		/// </summary>
		void PrevPage()
		{
			int index = pager.CurrentItem - 1;

			if(index >= 0)
			{
				ChangePage(index);
			}
		}

		/// <summary>
		/// 指定されたページに遷移する。
		/// </summary>
		/// <param name="page">Page.</param>
		void ChangePage(int page)
		{
			// Requests arriving during a change are dropped, not queued.
			if(isScrolling)
			{
				return;
			}

			// Setting CurrentItem scrolls the pager, which later reports idle and so runs
			// OnScrollEnd.
			pager.CurrentItem = page;

			// Called explicitly because a programmatic page change does not report the dragging
			// state; without it, isScrolling would stay false and the labels would not dim.
			OnScrollStart();
		}
	}

	/// <summary>
	/// Supplies four pages, each an inflated layout whose image view shows one of four tutorial
	/// drawables by position.
	/// </summary>
	public class DescriptionPageAdapter : Android.Support.V4.View.PagerAdapter
	{
		Context context;

		public DescriptionPageAdapter(Context context)
		{
			this.context = context;
		}

		public override int Count
		{
			get
			{
				// Fixed at 4; this must match the image array in InstantiateItem and the title and
				// message arrays the activity indexes.
				return 4;
			}
		}

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

			// Inflated without a parent and added to the container by hand below; the returned
			// view doubles as the page key that IsViewFromObject compares.
			View view = inflater.Inflate(Resource.Layout.DescriptionPage, null);

			int[] descriptionImageResourceIds = new int[]
			{
				Resource.Drawable.tutorial1,
				Resource.Drawable.tutorial2,
				Resource.Drawable.tutorial3,
				Resource.Drawable.tutorial4,
			};

			ImageView descriptionImageView = view.FindViewById<ImageView>(Resource.Id.descriptionImageView);

			// Position indexes the four-entry array, so any position above 3 would throw.
			ImageUtility.SetResourceToImageView(context, descriptionImageView, descriptionImageResourceIds[position]);

			container.AddView(view);

			return view;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
		{
			// Removes exactly the view that InstantiateItem added and returned as the key.
			container.RemoveView((View)objectValue);
		}

		public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
		{
			// The key object is the page view itself, so plain equality identifies it.
			return view.Equals(objectValue);
		}

		/// <summary>
		/// ObjectにViewが含まれているかどうかを判定する。
		/// </summary>
		/// <returns><c>true</c>, if has view was objected, <c>false</c> otherwise.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="view">View.</param>
		bool ObjectHasView(Java.Lang.Object obj, View view)
		{
			// A ViewGroup is searched depth-first through its children; a plain View matches by
			// equality; anything else yields false.
			if(obj is ViewGroup)
			{
				var viewGroup = (ViewGroup)obj;

				for(int i = 0; i < viewGroup.ChildCount; i++)
				{
					if(ObjectHasView(viewGroup.GetChildAt(i), view))
					{
						return true;
					}
				}
			}
			else if(obj is View)
			{
				return view.Equals(obj);
			}

			return false;
		}
	}

	/// <summary>
	/// サークルインジケータ。
	/// </summary>
	public class CircleIndicator : View
	{
		// 現在の位置
		int position;
		/// <summary>
		/// Index of the highlighted dot; every setter in this class calls Invalidate so changes are
		/// redrawn.
		/// </summary>
		public int Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
				Invalidate();
			}
		}

		// 要素数
		int length;
		public int Length
		{
			get
			{
				return length;
			}
			set
			{
				length = value;
				Invalidate();
			}
		}

		// 丸と丸の距離（Dpで設定。画面のdensityに依存）
		float distance = 10.0f; // Dp
		public float Distance
		{
			get
			{
				return distance;
			}
			set
			{
				distance = value;
				Invalidate();
			}
		}

		// 丸の半径（Dpで設定。画面のdensityに依存）
		float radius = 3.0f;
		public float Radius
		{
			get
			{
				return radius;
			}
			set
			{
				radius = value;
				Invalidate();
			}
		}

		// 描画用
		Paint paint;

		public CircleIndicator(Context context) : base(context)
		{
			Initialize ();
		}

		public CircleIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize ();
		}

		public CircleIndicator(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs , defStyle)
		{
			Initialize ();
		}

		void Initialize()
		{
			// One Paint is shared by all dots; Draw changes only its colour per dot.
			paint = new Paint();

			paint.StrokeWidth = 1.0f;
			paint.StrokeCap = Paint.Cap.Round;
			paint.AntiAlias = true;
			paint.SetStyle(Paint.Style.FillAndStroke);
		}

		float DistanePx
		{
			get
			{
				// Example: density 2.0 with Distance 20 gives 40 px between centres; RadiusPx with
				// Radius 5 gives 10 px.
				float density = this.Context.Resources.DisplayMetrics.Density;

				return density * this.Distance;
			}
		}


		float RadiusPx
		{
			get
			{
				float density = this.Context.Resources.DisplayMetrics.Density;

				return density * this.Radius;
			}
		}

		public override void Draw (Canvas canvas)
		{
			base.Draw (canvas);

			for (int i = 0; i < this.Length; i++) {
				// Dots are centred horizontally. With Length 4, 40 px spacing and a width of 200,
				// the first x is (200 - 120) / 2 = 40, followed by 80, 120 and 160.
				float x = (this.Width - (this.Length - 1) * this.DistanePx)  / 2.0f + i * this.DistanePx;
				float y = this.Height / 2.0f;

				// The dot at Position takes the main colour and all the others are grey; a
				// Position outside 0..Length-1 leaves every dot grey.
				paint.Color = i == this.Position ? Const.MainColor.ToColor() : Const.GrayColor.ToColor();

				canvas.DrawCircle (x, y, this.RadiusPx, paint);
			}
		}

		/// <summary>
		/// 要素の画面サイズから、自身のWidthを逆算して設定する。
		/// </summary>
		/// <param name="widthMeasureSpec">Width measure spec.</param>
		/// <param name="heightMeasureSpec">Height measure spec.</param>
		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			MeasureSpecMode modeW = Android.Views.View.MeasureSpec.GetMode(widthMeasureSpec);
			int sizeW = Android.Views.View.MeasureSpec.GetSize(widthMeasureSpec);

			// Spans from the first to the last centre plus one radius on each side: 40 * 3 + 10 *
			// 2 = 140 px in the example above.
			int desiredWidth = (int)(this.DistanePx * (this.Length - 1) + this.RadiusPx * 2);

			switch(modeW)
			{
			case MeasureSpecMode.AtMost:
				{
					// AtMost takes the smaller of desired and available, Exactly keeps the
					// parent's size, and Unspecified uses the desired size.
					sizeW = System.Math.Min(desiredWidth, sizeW);
					break;
				}
			case MeasureSpecMode.Exactly:
				{
					break;
				}
			case MeasureSpecMode.Unspecified:
				{
					sizeW = desiredWidth;
					break;
				}
			default:
				break;
			}

			MeasureSpecMode modeH = Android.Views.View.MeasureSpec.GetMode(heightMeasureSpec);
			int sizeH = Android.Views.View.MeasureSpec.GetSize(heightMeasureSpec);

			// The height is one dot diameter, 20 px in the example.
			int desiredHeight = (int)(this.RadiusPx * 2);

			switch(modeH)
			{
			case MeasureSpecMode.AtMost:
				{
					sizeH = System.Math.Min(desiredHeight, sizeH);
					break;
				}
			case MeasureSpecMode.Exactly:
				{
					break;
				}
			case MeasureSpecMode.Unspecified:
				{
					sizeH = desiredHeight;
					break;
				}
			default:
				break;
			}

			// 親Viewに寸法決定してもらうため2つを結合
			widthMeasureSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(sizeW, MeasureSpecMode.Exactly);
			heightMeasureSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(sizeH, MeasureSpecMode.Exactly);

			SetMeasuredDimension(widthMeasureSpec, heightMeasureSpec);
			// base.OnMeasure runs last and, given Exactly specs, sets the measured size to sizeW
			// by sizeH, replacing the packed values passed just before.
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}
	}
}
