/*
 * A Button that, when inflated from layout XML, can recolour a GradientDrawable background from
 * its custom curvature attribute. It also drops to half opacity while pressed.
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
	public class CustomButton : Button
	{
		public CustomButton(Context context) : base(context)
		{
			Initialize();
		}
		
		public CustomButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			SetupCustomAttr(context, attrs);
			Initialize();
		}
		
		public CustomButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			SetupCustomAttr(context, attrs);
			Initialize();
		}

		void Initialize()
		{

		}

		/// <summary>
		/// Only the XML constructors call this, so a button built in code keeps its background
		/// untouched.
		/// </summary>
		void SetupCustomAttr(Context context, IAttributeSet attrs)
		{
			if (attrs == null)
			{
				return;
			}

			using (TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomButton))
			{
				// もしBackgroundでGradient curvature を設定していたなら、curvatureを有効にする。
				if (Background is GradientDrawable && a.HasValue(Resource.Styleable.CustomButton_curvature))
				{
					// The attribute colour replaces the gradient's fill; without the attribute, or
					// with other background types, the background is left as it is.
					Android.Graphics.Color color = a.GetColor(Resource.Styleable.CustomButton_curvature, 2131296333);
					((GradientDrawable)Background).SetColor(color.ToArgb());	
				}
				
				a.Recycle();
			}
		}

		/// <summary>
		/// Alpha returns to 1 on Up, Cancel or Outside, so the button does not stay dimmed. The
		/// event still reaches base, so click handling keeps working.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			switch (e.Action)
			{
				// 押下時処理
				case MotionEventActions.Down:
					Alpha = 0.5f;
					break;
				// 指を離したら描画を通常描画に戻す。
				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
				case MotionEventActions.Outside:
					Alpha = 1.0f;
					break;
			}

			return base.OnTouchEvent(e);
		}
	}
}
