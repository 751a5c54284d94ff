using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Widget;
using Android.Content.PM;

namespace Ixtelio
{
	public static class PackageUtility
    {
        const string DefaultAction = Intent.ActionView;

		public static void OpenApplication(string url, Activity activity = null, string action = DefaultAction)
        {
			Android.Net.Uri uri = Android.Net.Uri.Parse(url);                                     
			Intent openUrl = new Intent(action, uri);

			// ブラウザを起動
			activity.StartActivity(openUrl);
		}

		public static void OpenAppStore(Activity activity = null)
        {
			OpenApplication(BuildStoreURL(activity), activity, DefaultAction);
		}

        public static bool CanOpenApplication(string identifier)
        {
            try
            {
                // GetApplicationInfo throws NameNotFoundException for a package that is not
                // installed. That case is logged and reported as false.
                ApplicationInfo info = Android.App.Application.Context.PackageManager.GetApplicationInfo(identifier, PackageInfoFlags.MetaData);
                return (info != null);
            }
            catch (PackageManager.NameNotFoundException e)
            {
				Console.WriteLine(e.Message);
				return false;
			}
		}

        public static string BuildStoreURL(Activity activity = null)
        {
			return "market://details?id=" + activity.PackageName;
		}
    }
}
