/*
 * A launcher splash screen that opens MainActivity once it has stayed in the foreground for one
 * second. Each OnResume raises activateMain, bumps resumeCount and starts a delayed check carrying
 * that count; OnPause clears the flag. Because of NoHistory, the splash is not kept in the back
 * stack after leaving it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Util;
using System.Threading.Tasks;
using Crittercism.Android;

namespace Ixtelio.Droid
{
    [Activity (MainLauncher = true, NoHistory = true, Theme="@style/SplashActionBar", ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashActivity : Activity
    {
        /// <summary>
        /// True only between OnResume and OnPause.
        /// </summary>
        private bool activateMain;
        /// <summary>
        /// Ties each delayed check to the resume that started it.
        /// </summary>
        private int resumeCount;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Crittercism
            CrashReport.Init(this.ApplicationContext);

            this.RequestWindowFeature(WindowFeatures.NoTitle);
            this.SetContentView(Resource.Layout.activity_splash);
        }

        protected override void OnResume()
        {
            base.OnResume();
            this.activateMain = true;
            var count = ++this.resumeCount;

            Task.Factory.StartNew(() => this.DelayStartActivity(count));
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.activateMain = false;
        }

        private async void DelayStartActivity(int count)
        {
            // Waits one second, then checks the flag; pausing before that skips the launch, and
            // the next resume starts a new wait, which alone may launch.
            await Task.Delay(1000);

            // Example: resume (count 1), pause, then resume (count 2) within the second; the first
            // check sees 1 ≠ 2 and does nothing, and only the second check launches.
            if (this.activateMain && count == this.resumeCount)
            {
                this.StartActivity(typeof(MainActivity));
            }
        }
    }
}
