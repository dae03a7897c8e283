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
		/// Static, so each NewInstance call overwrites it for every dialog.
		/// </summary>
		public static string decider = string.Empty;

		public static DialogFragment1 NewInstance (Bundle bundle, string dd)
		{
			decider = dd;

			var fragment = new DialogFragment1 { Arguments = bundle };
			return fragment;
		}
		public override global::Android.Views.View OnCreateView (global::Android.Views.LayoutInflater inflater, ViewGroup container,Bundle savedInstanceState)
		{
			View view1 = inflater.Inflate (Resource.Layout.Edited_Entry, container, false);
			var _textView_Headline = view1.FindViewById<EditText> (Resource.Id.editText_headline);
			// The hosting activity must be a CurrentSituationActivity or this cast throws.
			var _currentActivity = (Acitivities.CurrentSituationActivity)this.Activity;
			var button_Save = view1.FindViewById<Button> (Resource.Id.btnSubmit);
			var button_Cancel = view1.FindViewById<Button> (Resource.Id.btnCancel);
				
			button_Save.Click += (e, r) => {

				// The entered headline is read but not passed anywhere before dismissing.
				var _title = _textView_Headline.Text;
				this.Dismiss();

			};

			button_Cancel.Click += delegate(object sender, EventArgs e) {
				
				this.Dismiss();

			};

			return view1;
		}
	}
}
