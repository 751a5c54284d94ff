/*
 * Builds the main portrait screen: a toolbar, a three-page swiping view whose pages come from the
 * nested adapter, and a tab strip bound to that view with one icon per tab. On the first run, a
 * stored flag sends the user to a separate description screen.
 */
namespace Ixtelio.Droid
{
    using Ixtelio.Droid;

    using Android.App;
    using Android.OS;
    using Android.Support.V4.App;
    using Android.Support.V7.App;
    using Android.Support.V7.Widget;
    using Android.Support.V4.View;
    using Android.Support.Design.Widget;
    using Android.Content;

    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : AppCompatActivity
    {
        public class PagerAdapter : FragmentPagerAdapter
        {
            public PagerAdapter(Android.Support.V4.App.FragmentManager manager)
                : base(manager)
            {
            }

            public override int Count
            {
                // This count must match the cases in GetItem and the three GetTabAt calls in
                // OnCreate; a higher count without a new case would hand the pager a null
                // fragment.
                get { return 3; }
            }

            //http://stackoverflow.com/a/8743964
            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                // A null title leaves each tab without text, so the tabs show only the icons set
                // in OnCreate.
                return null;
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                switch (position)
                {
                    case 0:
                        return NoteFragment.Create();
                    case 1:
                        return SignpostFragment.Create();
                    case 2:
                        return InfoFragment.Create();
                    default:
                        return null;
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Main);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            var viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            viewPager.Adapter = new PagerAdapter(this.SupportFragmentManager);
            viewPager.PageSelected += (sender, e) =>
                {
                    // The page index picks the title, so ConstString.TabTitles needs an entry for
                    // each of positions 0 to 2.
                    toolbar.Title = ConstString.TabTitles[e.Position];
                };

            var tabLayout = FindViewById<TabLayout>(Resource.Id.tabLayout);
            tabLayout.SetupWithViewPager(viewPager);
            // The tabs exist only after SetupWithViewPager has built them from the adapter, so
            // these calls must follow it.
            tabLayout.GetTabAt(0).SetIcon(Resource.Drawable.ic_action_edit);
            tabLayout.GetTabAt(1).SetIcon(Resource.Drawable.ic_action_global);
            tabLayout.GetTabAt(2).SetIcon(Resource.Drawable.ic_action_help);

            if (!DataManager.Instance.TutorialFlag1)
            {
                // The flag is set before the activity starts, so the description screen opens only
                // while the flag is false.
                DataManager.Instance.TutorialFlag1 = true;
                StartActivity(new Intent(this, typeof(DescriptionActivity)));
            }
        }
    }
}
