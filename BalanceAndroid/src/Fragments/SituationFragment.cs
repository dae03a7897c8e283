using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Balance.Android.Acitivities;

namespace Balance.Android
{
	/// <summary>
	/// The current balance: per category its share of the logged hours and the title of its
	/// average score, in the views tagged with the category's name.
	/// </summary>
	public class SituationFragment : Fragment
	{
		View view;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			view = inflater.Inflate(Resource.Layout.Situation, container, false);
			view.FindViewById(Resource.Id.headline).Click += (sender, e) => {
				DialogFragment1.NewInstance(new Bundle(), "headline").Show(Activity.FragmentManager, "headline");
			};
			view.FindViewById(Resource.Id.btnMenu).Click += (sender, e) => {
				StartActivity(new Intent(Activity, typeof(MenuActivity)));
			};
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			Activity.App().Dal.CurrentSituation((percent, tag, subTag) => {
				((TextView)view.FindViewWithTag(tag)).Text = tag + ": " + percent + "% " + subTag;
			});
		}
	}
}
