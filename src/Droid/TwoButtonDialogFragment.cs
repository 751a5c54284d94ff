/*
 * An alert with a title, a message, a positive button and a negative button. Both buttons report
 * through OnElementClick, and the listener tells them apart by e.orgArgs.Which, which holds
 * DialogButtonType.Positive or Negative.
 */
namespace Ixtelio.Droid
{
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Support.V4.App;

	public class TwoButtonDialogFragment : CommonDialogFragment
	{
		public static void Show (Android.Support.V4.App.FragmentManager fm, int requestCode, string title, string message, string positive, string negative, Android.Support.V4.App.Fragment targetFragment)
		{
            var bundle = new Bundle ();
            bundle.PutString ("title", title);
            bundle.PutString ("message", message);
            bundle.PutString ("positive", positive);
            bundle.PutString ("negative", negative);

			CommonDialogFragment.Show<TwoButtonDialogFragment> (fm, requestCode, bundle, targetFragment);
        }
        
		protected override void Setup(AlertDialog.Builder builder, Bundle args)
		{
			// Without arguments from Show, the dialog is left with no title, message or buttons.
			if (builder == null || args == null)
			{
				return;
			}

			builder.SetTitle (args.GetString ("title"));
			builder.SetMessage (args.GetString ("message"));
			builder.SetPositiveButton (args.GetString ("positive"), OnElementClick);
			// Both buttons share one handler; EditNoteActivity acts only on the positive one.
			builder.SetNegativeButton (args.GetString ("negative"), OnElementClick);
		}
	}
}
