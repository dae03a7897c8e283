/*
 * Stores events and their hour slots in a SQLite file through sqlite-net and answers the
 * calendar's questions from them. The constructor creates both tables, so the queries that follow
 * find them in place. AddDetails writes one Detail row, linked by EventId, for each hour an event
 * covers. IsAlreadyExists checks those rows for overlap, and CurrentSituation summarises all
 * events per category for a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SQLite;

namespace ApiLayer
{
    public class Dal
    {
        SQLiteConnection db;

        public Dal(string path)
        {
            db = new SQLiteConnection(path);
            // CreateTable keeps an existing table and its rows, so reopening the same file keeps
            // earlier data.
            db.CreateTable<Event>();
            db.CreateTable<Detail>();
        }

        public List<T> All<T>() where T : new()
        {
            return db.Table<T>().ToList();
        }

        /// <summary>
        /// Nothing runs until the returned query is enumerated, for example by Count,
        /// FirstOrDefault or foreach.
        /// </summary>
        public TableQuery<T> Query<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return db.Table<T>().Where(predicate);
        }

        /// <summary>
        /// Add, Update and Delete return sqlite-net's count of affected rows. Inserting an Event
        /// fills in its AutoIncrement Id.
        /// </summary>
        public int Add(object item)
        {
            return db.Insert(item);
        }

        public int Update(object item)
        {
            return db.Update(item);
        }

        public int Delete(object item)
        {
            return db.Delete(item);
        }

        public IEnumerable<Event> EventsbyCategory(int category)
        {
            return Query<Event>(x => x.Cateogory == category);
        }

        public IEnumerable<Detail> GetEventDetail(DateTime slot)
        {
            // Matches the stored DateTime exactly, so slot must be on the hour as AddDetails
            // writes it. For example, 9:00 finds the 9:00 row, but 9:30 finds nothing.
            return Query<Detail>(x => x.Date == slot);
        }

        // Slots are whole hours: duration N starting in hour H holds H..H+N-1.
        public void AddDetails(DateTime date, int eventId, int duration)
        {
            // Example: a date at 9:40 with duration 3 gives rows at 9:00, 10:00 and 11:00. A
            // duration of 0 or less adds nothing.
            for (int i = 0; i < duration; i++)
            {
                Add(new Detail { EventId = eventId, Date = date.RoundDown().AddHours(i) });
            }
        }

        public bool IsAlreadyExists(DateTime date, int duration)
        {
            var start = date.RoundDown();
            // The end is exclusive. For 9:40 and duration 2, rows from 9:00 up to but not
            // including 11:00 count, so an event starting at 11:00 does not clash.
            var end = start.AddHours(duration);
            return Query<Detail>(x => x.Date >= start && x.Date < end).Count() > 0;
        }

        public void CurrentSituation(OnSituationCallback callback)
        {
            var events = All<Event>();
            // Kept as a double so that the percentage below divides without integer truncation.
            double total = events.Sum(x => x.Duration);
            foreach (CategoryType c in Enum.GetValues(typeof(CategoryType)))
            {
                var list = events.Where(x => x.Cateogory == (int)c).ToList();
                // Example: durations of 3 and 1 in a category out of 8 in total give 50; 1 out of
                // 3 gives 33.33…, which rounds to 33. With no events, total is 0 and every
                // category gets 0.
                var percent = total == 0 ? 0 : Math.Round(list.Sum(x => x.Duration) * 100 / total, MidpointRounding.AwayFromZero);
                var subTag = "";
                if (list.Count > 0)
                {
                    // The rounding is half away from zero, so scores 2 and 3 average 2.5 and pick
                    // index 3. First throws when Mock.Scales has no entry with that index.
                    var index = (int)Math.Round(list.Average(x => x.Score), MidpointRounding.AwayFromZero);
                    subTag = Mock.Scales.First(x => x.Index == index).Title;
                }
                // Runs once per CategoryType value, in the enum's order. A category with no events
                // still gets a call, with 0 and an empty subTag.
                callback(percent.ToString(), c.ToString(), subTag);
            }
        }
    }
}
