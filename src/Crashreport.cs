using System.Runtime.CompilerServices;

namespace Ixtelio
{
	public static class CrashReport
	{
		/// <summary>
		/// Inits the CrashReport
		/// </summary>
		/// <param name="applicationContext">Application context.</param>
		public static void Init(Android.Content.Context applicationContext)
		{
			// Init Crittercism
			CrittercismAndroid.Crittercism.Init(applicationContext, Const.CrittercismID);
		}
	}
}
