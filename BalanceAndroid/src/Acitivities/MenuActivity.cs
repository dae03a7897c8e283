using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Balance.Android.Acitivities
{
	/// <summary>
	/// The menu: the day calendar, and a button to the current situation.
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.Portrait)]
	public class MenuActivity : Activity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			RequestWindowFeature(WindowFeatures.NoTitle);
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.mainMenu);
			FindViewById(Resource.Id.btnSituation).Click += (sender, e) => {
				StartActivity(typeof(CurrentSituationActivity));
			};
			FragmentHelper.Replace(this, new DailyViewFragment(), "content_main");
		}
	}
}
