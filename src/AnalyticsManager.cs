/*
 * Sends screen-view hits to Google Analytics through one shared tracker. The singleton is built on
 * first use of the class: its constructor gets the GoogleAnalytics instance for the application
 * context and opens a tracker. SendScreen then names the screen after the enum value and sends a
 * hit.
 */
using Android.App;
using Android.Gms.Analytics;

namespace Ixtelio
{
    public class AnalyticsManager
    {
        /// <summary>
        /// Hit names are the member names as written, such as "NoteDetail"; Unknown is sent as
        /// "Unknown".
        /// </summary>
        public enum ScreenType
        {
            Unknown = -1,
            Description,
            EditNote,
            Feeling,
            Info,
            NoteDetail,
            Note,
            SignpostDetail,
            Signpost
        }

        GoogleAnalytics analytics;
        Tracker tracker;
 
        static AnalyticsManager s_instanse = new AnalyticsManager();

        AnalyticsManager()
        {
            Initialize();
        }

        public static AnalyticsManager Instanse
        {
            get
            {
                if (s_instanse == null)
                {
                    s_instanse = new AnalyticsManager();
                }

                return s_instanse;
            }
        }

        void Initialize()
        {
            analytics = GoogleAnalytics.GetInstance(Application.Context);
            tracker = analytics.NewTracker("YOUR_ANALYTICS_TRACKING_ID");
        }
   

        public void SendScreen(ScreenType screenType)
        {
            string name = ScreenTypeToName(screenType);
            // The name stays set on the shared tracker, so it goes with this hit and with later
            // hits until it is changed.
            tracker.SetScreenName(name);
            tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
        }

        string ScreenTypeToName(ScreenType screenType)
        {
            return screenType.ToString();
        }
    }
}
