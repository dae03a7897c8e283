/*
 * Shows a modal alert with a single OK button. Because it is not cancelable, back presses and
 * outside taps leave it open, and only OK closes it.
 */
using Android.App;
namespace Balance.Android
{
	class Helper
	{
		public static void ShowAlert(Activity context,string msg,string title="Balance Me")
		{
			global::Android.App.AlertDialog.Builder builder = new global::Android.App.AlertDialog.Builder(context);
			builder.SetMessage(msg).SetTitle(title).SetCancelable(false).SetPositiveButton("OK", delegate(object senderAlert, global::Android.Content.DialogClickEventArgs args)
			{

			}).Create().Show();
		}
	}
}
