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
            Device.Print("crashreport: init");
        }
    }
}

namespace Crittercism.Android
{
    /// <summary>
    /// Only the namespace, which the splash screen imports, is needed.
    /// </summary>
    public static class CrashReporting
    {
    }
}
