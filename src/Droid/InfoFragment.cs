/*
 * Inflates the tab's layout and loads the fixed page Const.NewInfoURL into its WebView. It reports
 * the Info screen to analytics on every resume.
 */
namespace Ixtelio.Droid
{
    using Android.OS;
    using Android.Views;
    using Android.Webkit;

    /// <summary>
    /// お知らせのタブ。お知らせのページを WebView で開く。
    /// </summary>
    public class InfoFragment : Android.Support.V4.App.Fragment
    {
        public static InfoFragment Create()
        {
            return new InfoFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_info, container, false);

            var webView = view.FindViewById<WebView>(Resource.Id.webView);
            // The page is loaded again each time the view is created, not only the first time the
            // fragment is made.
            webView.LoadUrl(Const.NewInfoURL);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Sent on every resume, so each return to the tab counts as another view.
            AnalyticsManager.Instanse.SendScreen(AnalyticsManager.ScreenType.Info);
        }
    }
}
