/*
 * An alert with a title, a message and one button. Show stores the three strings under keys that
 * Setup reads back when CommonDialogFragment builds the dialog, and the button reports through
 * OnElementClick.
 */
namespace Ixtelio.Droid
{
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Support.V4.App;

	public class OneButtonDialogFragment : CommonDialogFragment
	{
		public static void Show (Android.Support.V4.App.FragmentManager fm, int requestCode, string title, string message, string button, Android.Support.V4.App.Fragment targetFragment)
		{
            var bundle = new Bundle ();
            bundle.PutString ("title", title);
            bundle.PutString ("message", message);
            bundle.PutString ("button", button);
            
            CommonDialogFragment.Show<OneButtonDialogFragment> (fm, requestCode, bundle, targetFragment);
		}

		protected override void Setup(AlertDialog.Builder builder, Bundle args)
		{
			// args is null only when the fragment was not created through Show; the dialog is then
			// left empty.
			if (builder == null || args == null)
			{
				return;
			}

			builder.SetTitle (args.GetString ("title"));
			builder.SetMessage (args.GetString ("message"));
			// The click reaches the listener with Which equal to the positive button type.
			builder.SetPositiveButton (args.GetString ("button"), OnElementClick);
		}
	}
}
