// Stand-in for the Android support libraries: fragments, the pager, the toolbar and tabs, written from the app's calls.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }

        /// <summary>
        /// Dialog fragments that were showing when the state was saved come back as new instances
        /// of their class with their arguments.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            foreach (var shown in savedInstanceState?.Get<DialogFragment[]>("android:support:fragments", null) ?? new DialogFragment[0])
            {
                var fragment = (DialogFragment)Activator.CreateInstance(shown.GetType());
                fragment.Arguments = shown.Arguments;
                fragment.Show(SupportFragmentManager, null);
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.Put("android:support:fragments", SupportFragmentManager.DialogFragments.Where(f => Dialogs.Contains(f.Dialog)).ToArray());
        }

        /// <summary>
        /// Fragments resume after their activity and pause before it.
        /// </summary>
        internal override void Resume()
        {
            base.Resume();
            SupportFragmentManager.Fragments.ForEach(f => f.OnResume());
        }

        internal override void Pause()
        {
            SupportFragmentManager.Fragments.ForEach(f => f.OnPause());
            base.Pause();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        internal readonly List<DialogFragment> DialogFragments = new List<DialogFragment>();

        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        /// <summary>
        /// Brings a fragment up to its activity's state: created, its view made, and resumed when the
        /// activity is.
        /// </summary>
        internal Android.Views.View Add(Fragment fragment, ViewGroup container)
        {
            fragment.Activity = Activity;
            fragment.OnCreate(null);
            fragment.View = fragment.OnCreateView(Activity.LayoutInflater, container, null);
            Fragments.Add(fragment);
            if (Activity.Resumed)
            {
                fragment.OnResume();
            }
            return fragment.View;
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public Context Context { get { return Activity; } }
        public FragmentManager FragmentManager { get { return Activity?.SupportFragmentManager; } }
        public Android.Content.Res.Resources Resources { get { return Activity.Resources; } }
        public Android.Views.View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public Fragment TargetFragment { get; private set; }

        /// <summary>
        /// The request code is dropped here, whereas the Android class keeps it for the target to
        /// read back as TargetRequestCode.
        /// </summary>
        public void SetTargetFragment(Fragment fragment, int requestCode)
        {
            TargetFragment = fragment;
        }

        public void StartActivity(Intent intent)
        {
            Activity.StartActivity(intent);
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }
    }

    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        /// <summary>
        /// The dialog is created and shown before Show returns, and the tag is ignored here. In
        /// Android, Show commits a fragment transaction that runs later and records the tag for
        /// FindFragmentByTag.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            manager.DialogFragments.Add(this);
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            Dialog.OnDismissed = () => OnDismiss(Dialog);
            Dialog.Show();
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

        public void Dismiss()
        {
            Dialog?.Dismiss();
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
        }
    }

    /// <summary>
    /// Each page is a fragment of the pager's activity.
    /// </summary>
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            manager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            var view = manager.Add(fragment, container);
            if (view != null)
            {
                container.AddView(view);
            }
            return fragment;
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object objectValue)
        {
            return ((Fragment)objectValue).View == view;
        }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException();
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
        }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object objectValue);

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }
    }

    /// <summary>
    /// Keeps every page; only the current one is on the screen.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        public class PageSelectedEventArgs : EventArgs
        {
            internal PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            internal PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }

        PagerAdapter adapter;
        List<Java.Lang.Object> pages = new List<Java.Lang.Object>();
        int currentItem;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                currentItem = 0;
                // Every page is built as soon as the adapter is set. A null adapter throws here,
                // whereas the real ViewPager accepts null and builds only the pages near the
                // current one, as the user scrolls.
                pages = Enumerable.Range(0, value.Count).Select(i => value.InstantiateItem(this, i)).ToList();
            }
        }

        /// <summary>
        /// Set by code, the pager selects the page at once and goes idle when the smooth scroll has
        /// settled, after the current work.
        /// </summary>
        public int CurrentItem
        {
            get { return currentItem; }
            set
            {
                var item = Math.Max(0, Math.Min(value, adapter.Count - 1));
                if (item != currentItem)
                {
                    Select(item);
                    Device.Post(() => ScrollState(ScrollStateIdle));
                }
            }
        }

        void Select(int item)
        {
            currentItem = item;
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            ScrollState(ScrollStateSettling);
        }

        void ScrollState(int state)
        {
            PageScrollStateChanged?.Invoke(this, new PageScrollStateChangedEventArgs(state));
        }

        /// <summary>
        /// A finger drags to the page and lets go there.
        /// </summary>
        internal void Drag(int page)
        {
            ScrollState(ScrollStateDragging);
            if (page != currentItem && page >= 0 && page < adapter.Count)
            {
                Select(page);
            }
            ScrollState(ScrollStateIdle);
        }

        internal Android.Views.View CurrentPage
        {
            get { return Enumerable.Range(0, ChildCount).Select(GetChildAt).FirstOrDefault(v => currentItem < pages.Count && adapter.IsViewFromObject(v, pages[currentItem])); }
        }

        internal override Android.Views.View Find(int id)
        {
            return (Id == id ? this : null) ?? CurrentPage?.Find(id) ?? base.Find(id);
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            ActionBarView = toolbar;
            toolbar.Title = Title;
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Title { get; set; }
    }
}

namespace Android.Support.Design.Widget
{
    using Android.Support.V4.View;

    public class TabLayout : ViewGroup
    {
        public class Tab : Java.Lang.Object
        {
            internal int Icon;

            public Tab SetIcon(int resId)
            {
                Icon = resId;
                return this;
            }
        }

        List<Tab> tabs = new List<Tab>();

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal ViewPager Pager { get; private set; }
        internal IReadOnlyList<Tab> Tabs { get { return tabs; } }

        /// <summary>
        /// Makes one tab a page of the pager's adapter; a tab press selects its page.
        /// </summary>
        public void SetupWithViewPager(ViewPager viewPager)
        {
            Pager = viewPager;
            // Tabs get no text from the adapter's page titles here, unlike the real TabLayout,
            // which names each tab by the page title. A pager without an adapter throws here.
            tabs = Enumerable.Range(0, viewPager.Adapter.Count).Select(i => new Tab()).ToList();
        }

        public Tab GetTabAt(int index)
        {
            // A negative index throws here; the real TabLayout gives null for any index outside
            // the tabs.
            return index < tabs.Count ? tabs[index] : null;
        }
    }
}
