/*
 * A titled list dialog whose items come from the string array given to Show. Tapping an item
 * reports its zero-based index through OnElementClick, in e.orgArgs.Which.
 */
namespace Ixtelio.Droid
{
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Support.V4.App;

	public class SelectDialogFragment : CommonDialogFragment
	{
		public static void Show (Android.Support.V4.App.FragmentManager fm, int requestCode, string title, string[] items, Android.Support.V4.App.Fragment targetFragment)
		{
			var bundle = new Bundle ();
			bundle.PutString ("title", title);
			bundle.PutStringArray ("items", items);
            	
			CommonDialogFragment.Show<SelectDialogFragment> (fm, requestCode, bundle, targetFragment);
		}

		protected override void Setup(AlertDialog.Builder builder, Bundle args)
		{
			if (builder == null || args == null)
			{
				return;
			}

			builder.SetTitle (args.GetString ("title"));
			// The array order sets the indices: the first string reports 0.
			builder.SetItems (args.GetStringArray ("items"), OnElementClick);
		}
	}
}
