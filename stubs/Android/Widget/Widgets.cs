// Stand-in for the Android platform: the widgets the app's layouts use, written from the app's calls.
using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var set = (AttributeSet)attrs;
            text = set.Android("text") ?? "";
            MaxLines = int.TryParse(set.Android("maxLines"), out var maxLines) ? maxLines : int.MaxValue;
            var color = set.Android("textColor");
            if (color != null)
            {
                SetTextColor(Device.Resources.ParseColor(color));
            }
        }

        public TextView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
        {
        }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Setting the text, by code or by typing, raises TextChanged; null becomes empty text.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text));
            }
        }

        public int MaxLines { get; set; } = int.MaxValue;

        /// <summary>
        /// Only newline-separated lines are counted here. Android counts the lines of the laid-out
        /// text, wrapping included, and gives 0 before layout.
        /// </summary>
        public int LineCount { get { return text.Split('\n').Length; } }

        internal Color? TextColor { get; private set; }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Drawable = Device.Resources.GetDrawable(((AttributeSet)attrs).Android("src"));
        }

        public Drawable Drawable { get; private set; }

        public void SetImageBitmap(Bitmap bm)
        {
            Drawable = bm == null ? null : new BitmapDrawable(bm);
        }

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Max = int.TryParse(((AttributeSet)attrs).Android("max"), out var max) ? max : 100;
        }

        public int Max { get; set; }
        /// <summary>
        /// Progress is not clamped here; the real ProgressBar keeps it between its minimum and Max.
        /// </summary>
        public int Progress { get; set; }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// The device builds the rows from the adapter each time it shows them, so there is nothing
        /// to refresh here.
        /// </summary>
        public void NotifyDataSetChanged()
        {
        }
    }

    /// <summary>
    /// A list of rows built by its adapter.
    /// </summary>
    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            internal ItemLongClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }

            public bool Handled { get; set; } = true;
        }

        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BaseAdapter Adapter { get; set; }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal void PerformItemClick(int position, bool longPress)
        {
            var row = Adapter.GetView(position, null, this);
            var id = Adapter.GetItemId(position);
            if (longPress)
            {
                ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(this, row, position, id));
            }
            else
            {
                ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, id));
            }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}

namespace Android.Webkit
{
    /// <summary>
    /// Keeps the URL it is asked to load; nothing is fetched.
    /// </summary>
    public class WebView : View
    {
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Url { get; private set; }

        public void LoadUrl(string url)
        {
            Url = url;
        }
    }
}
