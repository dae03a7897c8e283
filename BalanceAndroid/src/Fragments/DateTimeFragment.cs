using System;
using Android.App;
using Android.OS;
using Balance.Android.Acitivities;

namespace Balance.Android
{
	/// <summary>
	/// Date picker for the add screen; the chosen day keeps the time already set.
	/// </summary>
	public class DateTimeFragment : DialogFragment
	{
		readonly AddCalendrEvent activity;

		public DateTimeFragment(AddCalendrEvent activity)
		{
			this.activity = activity;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			var date = AddCalendrEvent.SelectedDate;
			return new DatePickerDialog(activity, (sender, e) => {
				AddCalendrEvent.SelectedDate = e.Date.Date + AddCalendrEvent.SelectedDate.TimeOfDay;
				activity.OnDateSelect();
			}, date.Year, date.Month - 1, date.Day);
		}
	}

	/// <summary>
	/// Time picker for the add screen.
	/// </summary>
	public class DateDialog
	{
		readonly AddCalendrEvent activity;

		public DateDialog(AddCalendrEvent activity)
		{
			this.activity = activity;
		}

		public void show()
		{
			var date = AddCalendrEvent.SelectedDate;
			new TimePickerDialog(activity, (sender, e) => {
				activity.OnTimeSelect(new TimeSpan(e.HourOfDay, e.Minute, 0));
			}, date.Hour, date.Minute, true).Show();
		}
	}
}
