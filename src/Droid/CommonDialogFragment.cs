/*
 * Builds an AlertDialog-based dialog fragment and sends its clicks back to the screen that opened
 * it. Show<T> stores the request code and the caller's argument bundle in the fragment's
 * Arguments, sets the target fragment and shows the dialog. OnCreateDialog then passes the inner
 * "args" bundle to the virtual Setup, which subclasses override to fill in the builder. Subclasses
 * hook their buttons or items to OnElementClick, which reports to the target fragment, or to the
 * hosting activity when there is no target.
 */
namespace Ixtelio.Droid
{
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Support.V4.App;

	public class CommonDialogFragment : Android.Support.V4.App.DialogFragment
	{
		public class CreateParam
		{
			public Android.Support.V4.App.Fragment targetFragment;
			public int requestCode;
			public string title;
			public string message;
			public Bundle extraArguments;
		}

		public class ClickEventArgs
		{
			public int requestCode;
			/// <summary>
			/// The platform click arguments; their Which holds the button type for button dialogs
			/// or the item index for list dialogs.
			/// </summary>
			public DialogClickEventArgs orgArgs;
			public Bundle extraArguments;
		}

		public interface IClickListener
		{
			void OnDialogElementClick (object sender, ClickEventArgs e);
		}

		/// <summary>
		/// Values go into Arguments rather than fields so they are still there when the framework
		/// recreates the fragment; the same requestCode is later read back from Arguments, not from
		/// the target.
		/// </summary>
		public static void Show<T> (Android.Support.V4.App.FragmentManager fm, int requestCode, Bundle args, Android.Support.V4.App.Fragment targetFragment) where T : CommonDialogFragment, new()
		{
			var f = new T ();

			var bundle = new Bundle ();
			bundle.PutInt ("requestCode", requestCode);
			bundle.PutBundle ("args", args);

			f.Arguments = bundle;

			// Callers may pass a null target, in which case OnElementClick falls back to the
			// activity.
			f.SetTargetFragment (targetFragment, requestCode);
			f.Show (fm, "dialog");
		}

		public override Dialog OnCreateDialog (Bundle savedInstanceState)
		{
			var builder = new AlertDialog.Builder (this.Activity);
			// Arguments is null only for a fragment not created through Show; Setup then receives
			// null, and the shown subclasses return early and leave the builder empty.
			Bundle args = Arguments != null ? Arguments.GetBundle ("args") : null;

			this.Setup (builder, args);
			return builder.Create ();
		}

		protected virtual void Setup (AlertDialog.Builder builder, Bundle args)
		{

		}

		/// <summary>
		/// If neither the target fragment nor the activity implements IClickListener, the click is
		/// silently dropped.
		/// </summary>
		protected void OnElementClick (object sender, DialogClickEventArgs e)
		{
			// ターゲットにClickイベントを送る
			(this.TargetFragment as IClickListener ?? Activity as IClickListener)?.OnDialogElementClick(sender, new ClickEventArgs () {
				requestCode = Arguments.GetInt ("requestCode"),
				orgArgs = e,
				extraArguments = Arguments.GetBundle ("args")
			});
		}
	}
}
