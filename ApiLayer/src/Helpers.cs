/*
 * Small helpers: serializing a login to JSON, listing today's hour slots from the preferences,
 * truncating a time to its hour, and resolving a weekday or a slot to an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ApiLayer
{
    public static class AppHelper
    {
        public static string LoginToStr(Login login)
        {
            return JsonConvert.SerializeObject(login);
        }
    }

    public static class DateHelper
    {
        public static List<DateTime> DailyHoursFromPref()
        {
            // Unset keys read as 0 through the Android Pref. An end at or before the start makes
            // the day run to midnight: start 8 with end 0 gives hours 8 through 23.
            int start = BaseClient.Pref.GetInt("DayStartKey"), end = BaseClient.Pref.GetInt("DayEndKey");
            if (end <= start)
                end = 24;
            return Enumerable.Range(start, end - start).Select(h => DateTime.Today.AddHours(h)).ToList();
        }

        public static DateTime RoundDown(this DateTime date)
        {
            // Drops minutes, seconds and ticks, so 9:59:59 becomes 9:00 of the same day.
            return date.Date.AddHours(date.Hour);
        }
    }

    public static class EventHelper
    {
        // Weeks start on Sunday: the given day within the week of today, at the time of day of time.
        public static DateTime GetDateTime(DayOfWeek day, DateTime time)
        {
            var today = DateTime.Today;
            // DayOfWeek counts from Sunday as 0. On a Wednesday (3), asking for Monday (1) adds -2
            // days, and Saturday always falls later in the same week.
            return today.AddDays(day - today.DayOfWeek) + time.TimeOfDay;
        }

        public static Event GetSelectedEvent(Dal dal, DateTime slot)
        {
            var detail = dal.GetEventDetail(slot).FirstOrDefault();
            // Takes the first Detail at that slot and then its event. The result is null when the
            // slot is free or no event has that Id.
            return detail == null ? null : dal.Query<Event>(x => x.Id == detail.EventId).FirstOrDefault();
        }
    }
}
