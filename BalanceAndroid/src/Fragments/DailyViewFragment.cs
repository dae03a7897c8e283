using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Balance.Android.Adapters;

namespace Balance.Android
{
	/// <summary>
	/// The day calendar: a weekday choice above the hour rows of that day.
	/// </summary>
	public class DailyViewFragment : Fragment
	{
		/// <summary>
		/// Static so the calendar's rows and the add screen read the same day.
		/// </summary>
		public static DayOfWeek SelectedDayOfWeek = DateTime.Today.DayOfWeek;
		CalenderAdapter adapter;
		LinearLayout days;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.DailyView, container, false);
			adapter = new CalenderAdapter(this);
			view.FindViewById<ListView>(Resource.Id.lvHours).Adapter = adapter;
			days = view.FindViewById<LinearLayout>(Resource.Id.weekDays);
			for (int i = 0; i < days.ChildCount; i++)
			{
				var day = days.GetChildAt(i);
				// Each weekday's tag is its DayOfWeek number.
				day.Click += delegate {
					SelectedDayOfWeek = (DayOfWeek)int.Parse(day.Tag.ToString());
					refresh();
				};
			}
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			refresh();
		}

		/// <summary>
		/// Marks the chosen weekday and reloads its hour rows.
		/// </summary>
		void refresh()
		{
			for (int i = 0; i < days.ChildCount; i++)
				days.GetChildAt(i).SetBackgroundColor(Util.GetResColor(Activity, i == (int)SelectedDayOfWeek ? Resource.Color.blue3 : Resource.Color.white));
			adapter.UpdateData();
		}
	}
}
