// Stand-in for the Crittercism crash reporter: a plain stand-in that only notes its start on the device, written from the app's calls.
using Android.Content;
using Android.Runtime;

namespace CrittercismAndroid
{
    public static class Crittercism
    {
        /// <summary>Prints "crashreport: init"; no report is ever sent.</summary>
        public static void Init(Context context, string appId)
        {
            global::Crittercism.Android.CrashReporting.AppId = appId;
            Device.Print("crashreport: init");
        }
    }
}

namespace Crittercism.Android
{
    public static class CrashReporting
    {
        /// <summary>The app id given to Init, null before it.</summary>
        public static string AppId { get; internal set; }
    }
}
