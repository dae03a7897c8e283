/*
 * Shows an untitled headline-editing dialog whose Save and Cancel buttons both dismiss it.
 * NewInstance passes the bundle on as Arguments and stores its string in the static decider, which
 * every instance shares.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
namespace Balance.Android
{
	public class DialogFragment1 :DialogFragment
	{
		public DialogFragment1 ()
		{
			// Set before the dialog is created, or the style is not applied.
			SetStyle (DialogFragmentStyle.NoTitle, 16974120);
		}
		/// <summary>
		/// This is static, so each NewInstance call overwrites the value for all dialogs.
		/// </summary>
		public static string decider = string.Empty;

		public static DialogFragment1 NewInstance (Bundle bundle, string dd)
		{
			decider = dd;

			return new DialogFragment1 { Arguments = bundle };
		}
		public override global::Android.Views.View OnCreateView (global::Android.Views.LayoutInflater inflater, ViewGroup container,Bundle savedInstanceState)
		{
			// attachToRoot is false because the dialog fragment adds the returned view itself.
			View view = inflater.Inflate (Resource.Layout.Edited_Entry, container, false);
			var _textView_Headline = view.FindViewById<EditText> (Resource.Id.editText_headline);
			// This cast requires the host to be a CurrentSituationActivity; any other host throws
			// InvalidCastException.
			var _currentActivity = (Acitivities.CurrentSituationActivity)this.Activity;
			var button_Save = view.FindViewById<Button> (Resource.Id.btnSubmit);
			var button_Cancel = view.FindViewById<Button> (Resource.Id.btnCancel);
				
			button_Save.Click += (sender, e) => {

				var _title = _textView_Headline.Text;
				this.Dismiss();

			};

			button_Cancel.Click += delegate(object sender, EventArgs e) {
				
				this.Dismiss();

			};

			return view;
		}
	}
}
