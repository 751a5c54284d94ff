// Stand-in for Google Analytics: a plain stand-in that prints each screen hit on the device, written from the app's calls.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Analytics
{
    /// <summary>
    /// One instance for the app; nothing is sent anywhere.
    /// </summary>
    public class GoogleAnalytics : Java.Lang.Object
    {
        static readonly GoogleAnalytics instance = new GoogleAnalytics();

        public static GoogleAnalytics GetInstance(Context context)
        {
            return instance;
        }

        public Tracker NewTracker(string trackingId)
        {
            return new Tracker();
        }
    }

    /// <summary>
    /// Keeps the screen name set on it; each screen view sent prints "analytics: screen &lt;name&gt;".
    /// </summary>
    public class Tracker : Java.Lang.Object
    {
        string screenName;

        public void SetScreenName(string screenName)
        {
            this.screenName = screenName;
        }

        public void Send(IDictionary<string, string> parameters)
        {
            if (parameters.TryGetValue("&t", out var hitType) && hitType == "screenview")
            {
                Device.Print("analytics: screen " + screenName);
            }
        }
    }

    public class HitBuilders : Java.Lang.Object
    {
        public class ScreenViewBuilder : Java.Lang.Object
        {
            public IDictionary<string, string> Build()
            {
                return new Dictionary<string, string> { { "&t", "screenview" } };
            }
        }
    }
}
