/*
 * An EditText meant to sit inside a ScrollView. When its text has more lines than MaxLines, a
 * touch-down asks ParentScrollView not to intercept, so dragging scrolls the field's text instead
 * of the page. Lifting or cancelling the touch hands scrolling back.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Util;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;


namespace Ixtelio.Droid
{
	public class CustomEditText : EditText
	{
		public CustomEditText(Context context) : base(context)
		{
			Initialize();
		}
		
		public CustomEditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}
		
		public CustomEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

        /// <summary>
        /// The owning screen must set this; while it is null, the touch handling here has no effect
        /// on scrolling.
        /// </summary>
        public ScrollView ParentScrollView { get; set; }

		void Initialize()
		{

		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			switch (e.Action)
			{
				case MotionEventActions.Down:
					RequestParentDisallowInterceptTouchEvent(LineCount > MaxLines);
					break;
				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					RequestParentDisallowInterceptTouchEvent(false);
					break;
			}

			return base.OnTouchEvent(e);
		}

        private void RequestParentDisallowInterceptTouchEvent(bool disallow)
        {
            if (ParentScrollView != null)
            {
                ParentScrollView.RequestDisallowInterceptTouchEvent(disallow);
            }
        }

	}
}
