/*
 * Returns the running app's version name, asking the package manager for the context's own package
 * on every read.
 */
using Android.App;
using Android.Content.PM;

namespace Ixtelio
{
    public static class AppUtility
    {
        public static string AppVersion
        {
            get
            {
                PackageManager manager = Android.App.Application.Context.PackageManager;
                PackageInfo info = manager.GetPackageInfo(Android.App.Application.Context.PackageName, PackageInfoFlags.Activities);

                return info.VersionName;
            }
        }
    }
}
