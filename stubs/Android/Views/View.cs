// Stand-in for the Android platform: views, layout inflation, touch and menus, written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum LayerType
    {
        None,
        Software,
        Hardware,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000),
    }

    public class View : Java.Lang.Object
    {
        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public static class MeasureSpec
        {
            const int ModeMask = unchecked((int)0xC0000000);

            public static MeasureSpecMode GetMode(int measureSpec) { return (MeasureSpecMode)(measureSpec & ModeMask); }
            public static int GetSize(int measureSpec) { return measureSpec & ~ModeMask; }
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) { return (size & ~ModeMask) | (int)mode; }
        }

        IOnTouchListener touchListener;
        float animationAlpha = 1f;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            var set = (AttributeSet)attrs;
            var id = set.Android("id");
            Id = id == null ? -1 : Device.Resources.GetId("id", id.Substring(id.IndexOf('/') + 1));
            Background = Device.Resources.GetDrawable(set.Android("background"));
            Enum.TryParse(set.Android("visibility"), true, out ViewStates visibility);
            Visibility = visibility;
            LayoutWidth = set.Android("layout_width");
            LayoutHeight = set.Android("layout_height");
        }

        public View(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
        {
        }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources { get { return Context.Resources; } }
        public int Id { get; set; } = -1;
        public float Alpha { get; set; } = 1f;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public Drawable Background { get; set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        /// <summary>
        /// Width and Height echo the last measure here; in Android they come from layout and can
        /// differ from the measured size.
        /// </summary>
        public int Width { get { return MeasuredWidth; } }
        public int Height { get { return MeasuredHeight; } }
        public int MinimumHeight { get; private set; }
        /// <summary>
        /// This is always null here; in Android a view attached to a window returns that window's
        /// token.
        /// </summary>
        public Android.OS.IBinder WindowToken { get { return null; } }
        internal string LayoutWidth { get; set; }
        internal string LayoutHeight { get; set; }

        public event EventHandler Click;

        public T FindViewById<T>(int id) where T : View
        {
            return Find(id) as T;
        }

        internal virtual View Find(int id)
        {
            return Id == id ? this : null;
        }

        public void SetOnTouchListener(IOnTouchListener listener)
        {
            touchListener = listener;
        }

        /// <summary>
        /// The touch listener goes first; when it does not consume the event, OnTouchEvent gets it.
        /// </summary>
        internal bool DispatchTouchEvent(MotionEvent e)
        {
            if (Enabled && touchListener != null && touchListener.OnTouch(this, e))
            {
                return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // Click is never raised from a touch here; a real clickable view performs the click
            // when the press ends. A disabled clickable view still consumes events in Android, but
            // returns false here.
            return Enabled && Click != null;
        }

        internal void PerformClick()
        {
            if (Enabled)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool RequestFocus()
        {
            // This always reports success here; in Android it returns false for a view that cannot
            // take focus.
            return true;
        }

        /// <summary>
        /// The layer type is not kept here, unlike in Android.
        /// </summary>
        public void SetLayerType(LayerType layerType, Paint paint)
        {
        }

        public void SetMinimumHeight(int minHeight)
        {
            MinimumHeight = minHeight;
        }

        /// <summary>
        /// The device draws views afresh whenever it shows the screen, so nothing is queued here.
        /// </summary>
        public void Invalidate()
        {
        }

        /// <summary>
        /// Animations end at once: a FillAfter alpha animation leaves its end value, others leave
        /// nothing.
        /// </summary>
        public void StartAnimation(Animation animation)
        {
            var alpha = animation as AlphaAnimation;
            animationAlpha = alpha != null && alpha.FillAfter ? alpha.ToAlpha : 1f;
        }

        internal float ShownAlpha { get { return Alpha * animationAlpha; } }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(DefaultSize(widthMeasureSpec), DefaultSize(heightMeasureSpec));
        }

        static int DefaultSize(int measureSpec)
        {
            // Unspecified gives 0 here, whereas Android's default size uses the suggested minimum,
            // such as the minimum height or the background's size.
            return MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(measureSpec);
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        public virtual void Draw(Canvas canvas)
        {
            OnDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public int ChildCount { get { return children.Count; } }

        /// <summary>
        /// A negative index throws here; the real ViewGroup returns null for any index out of
        /// range.
        /// </summary>
        public View GetChildAt(int index)
        {
            return index < children.Count ? children[index] : null;
        }

        public void AddView(View child)
        {
            children.Add(child);
        }

        public void RemoveView(View child)
        {
            children.Remove(child);
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        internal override View Find(int id)
        {
            return base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
        }
    }

    /// <summary>
    /// Builds views from Resources/layout/&lt;name&gt;.xml.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        readonly Context context;

        internal LayoutInflater(Context context)
        {
            this.context = context;
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(XDocument.Load(context.Resources.GetLayoutFile(resource)).Root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Create(XElement element)
        {
            var view = (View)Activator.CreateInstance(Resolve(element.Name.LocalName), context, new AttributeSet(element));
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Create(child));
            }
            return view;
        }

        /// <summary>
        /// Short names are platform widgets; dotted names are support or app classes, in any case.
        /// </summary>
        static Type Resolve(string name)
        {
            lock (types)
            {
                if (!types.TryGetValue(name, out var type))
                {
                    var candidates = name.Contains('.')
                        ? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).Where(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                        : new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => typeof(View).Assembly.GetType(ns + name));
                    type = candidates.FirstOrDefault(t => t != null) ?? throw new InvalidDataException("Unknown view class " + name);
                    types[name] = type;
                }
                return type;
            }
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action, float x, float y, long eventTime)
        {
            Action = action;
            X = x;
            Y = y;
            EventTime = eventTime;
        }

        public MotionEventActions Action { get; }
        public long EventTime { get; }
        internal float X { get; }
        internal float Y { get; }

        public float GetX()
        {
            return X;
        }

        public float GetY()
        {
            return Y;
        }
    }

    /// <summary>
    /// Turns a down and an up into a fling when the finger moved faster than 50 dp a second.
    /// </summary>
    public class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e)
            {
                return false;
            }

            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                return false;
            }
        }

        readonly IOnGestureListener listener;
        MotionEvent down;

        public GestureDetector(IOnGestureListener listener)
        {
            this.listener = listener;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                down = e;
                return listener.OnDown(e);
            }
            if (e.Action != MotionEventActions.Up || down == null)
            {
                return false;
            }
            // Velocity comes from the down and up events alone. For example, moving 100 px in 200
            // ms gives 100 / 0.2 = 500 px a second. Android's detector instead tracks every move
            // sample.
            var seconds = Math.Max(1, e.EventTime - down.EventTime) / 1000f;
            float velocityX = (e.X - down.X) / seconds, velocityY = (e.Y - down.Y) / seconds;
            var minimum = 50 * Device.Resources.DisplayMetrics.Density;
            return (Math.Abs(velocityX) > minimum || Math.Abs(velocityY) > minimum) && listener.OnFling(down, e, velocityX, velocityY);
        }
    }

    [Flags]
    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
    }

    public interface IMenuItem
    {
        string Title { get; }
        void SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetTitle(string title);
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
    }

    class Menu : IMenu
    {
        internal readonly List<IMenuItem> Items = new List<IMenuItem>();

        public IMenuItem Add(string title)
        {
            var item = new MenuItem().SetTitle(title);
            Items.Add(item);
            return item;
        }

        class MenuItem : IMenuItem
        {
            public string Title { get; private set; }

            /// <summary>
            /// The placement is ignored here, whereas Android uses it to show the item on the
            /// action bar.
            /// </summary>
            public void SetShowAsAction(ShowAsAction actionEnum)
            {
            }

            public IMenuItem SetTitle(string title)
            {
                Title = title;
                return this;
            }
        }
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        LayoutInScreen = 0x100,
        Fullscreen = 0x400,
    }

    [Flags]
    public enum SoftInput
    {
        StateVisible = 0x4,
        AdjustPan = 0x20,
    }

    public class Window : Java.Lang.Object
    {
        public bool RequestFeature(WindowFeatures featureId)
        {
            return true;
        }

        /// <summary>
        /// The console device draws no title or status bar, so window flags change nothing.
        /// </summary>
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
    }

    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// fromAlpha is not kept, since animations here jump straight to their end.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            ToAlpha = toAlpha;
        }

        internal float ToAlpha { get; }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    /// <summary>
    /// The console device has no soft keyboard to hide.
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            return false;
        }
    }
}
