/*
 * A ScrollView that raises OnTouch for each touch event it gets, before ScrollView's own handling,
 * so a screen can react to touches in the scroll area.
 */
namespace Ixtelio.Droid {

    using System;
    using Android.Content;
    using Android.Util;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using Android.OS;

    public class CustomScrollView : ScrollView
    {
        public event Action<MotionEvent> OnTouch;
        
        public CustomScrollView(Context context)
			: base(context)
		{
            this.Initialize();
		}

        public CustomScrollView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
            this.Initialize();
		}

        public CustomScrollView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
            this.Initialize();
		}

        private void Initialize()
        {
        }

        /// <summary>
        /// Subscribers only observe the event; the base result is returned unchanged, so scrolling
        /// works as usual.
        /// </summary>
        public override bool OnTouchEvent (MotionEvent e)
        {
            if (OnTouch != null)
            {
                this.OnTouch(e);
            }

            return base.OnTouchEvent(e);
        }
    }
}
