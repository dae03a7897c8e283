/*
 * Lets the user create or edit a calendar entry by typing a title (with suggestions from existing
 * titles), picking a category tab, a duration button and a score button, and setting date and time
 * through two dialogs. The numbers behind every choice come from view tags and are parsed into
 * _category, _duration and _score by the click handlers. SelectedDate and Event are static, so
 * they keep their values between instances and can be assigned elsewhere in the assembly before
 * the activity opens. When Event is non-null, loadEvent replays clicks on the matching controls,
 * so the same handlers restore the form. The arrow button either updates the event and rebuilds
 * its Detail rows, or checks for a conflict and inserts a new event, and then closes the screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ApiLayer;

namespace Balance.Android.Acitivities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddCalendrEvent : Activity
    {
        /// <summary>
        /// The three category tabs carry tags that segmentPressState parses into the category
        /// number. tvDate and tvTime show SelectedDate.
        /// </summary>
        public TextView tvPhysical, tvProfessional, tvPersonal, tvDate, tvTime;
        /// <summary>
        /// DateTime.MinValue means no date has been chosen yet, and OnCreate then defaults it to
        /// the rounded current time. OnTimeSelect later replaces only its time of day.
        /// </summary>
        public static DateTime SelectedDate { get; internal set; }
        /// <summary>
        /// When this is non-null, the screen edits this event instead of creating one.
        /// </summary>
        public static Event Event { get; internal set; }
        /// <summary>
        /// Each holds the value of the last clicked tab or button. Each stays 0 until a click sets
        /// it.
        /// </summary>
        private int _duration, _score, _category;
        private AutoCompleteTextView TxtEventName;
        private TableLayout tableDuration, tableScore;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // A window feature has to be requested before SetContentView adds content, or Android
            // throws.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.mainDateTime);
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            if(SelectedDate == DateTime.MinValue)
            {
                SelectedDate = DateTime.Now.RoundDown();
            }
            tableDuration = FindViewById<TableLayout>(Resource.Id.tableduration);
            TxtEventName = FindViewById<AutoCompleteTextView>(Resource.Id.txtEventName);
            // The suggestions are the titles of the events returned by EventsbyCategory(0), with
            // repeated titles dropped by Distinct so each appears once.
            var source = this.App().Dal.EventsbyCategory(0);
            var adapter = new ArrayAdapter(this, global::Android.Resource.Layout.SimpleDropDownItem1Line, source.Select(x => x.Title).Distinct().ToArray());
            TxtEventName.Adapter = adapter;
            tvPhysical = FindViewById<TextView>(Resource.Id.tvPhysical);
            tvProfessional = FindViewById<TextView>(Resource.Id.tvProfessional);
            tvPersonal = FindViewById<TextView>(Resource.Id.tvPersonal);
            tvDate = FindViewById<TextView>(Resource.Id.tvDate);
            tvTime = FindViewById<TextView>(Resource.Id.tvTime);
            OnDateSelect();
            // Selects Personal as the default category. The click is posted, so it runs after
            // OnCreate has attached the tab handlers below, and the handler really sets _category.
            // The posted click in loadEvent is queued after this one with the same delay, so when
            // editing, the event's own category wins.
            new global::Android.OS.Handler().PostDelayed(() => {
                tvPersonal.PerformClick();
            }, 10);
            tableScore = FindViewById<TableLayout>(Resource.Id.tableScore);
            // Wires every button in both tables. The flag sends their tags into _duration (true)
            // or _score (false).
            innerChilds(tableDuration,true);
            innerChilds(tableScore,false);
            tvProfessional.Click += delegate
                 {
                     segmentPressState(tvProfessional,Resource.Drawable.professional_segmented);
                 };
            tvPhysical.Click += delegate
            {
                segmentPressState(tvPhysical,Resource.Drawable.physical_segmented);

            };
            tvPersonal.Click += delegate
            {

                segmentPressState(tvPersonal,Resource.Drawable.personal_segmented);

            };
            Button btnArrow = FindViewById<Button>(Resource.Id.btnarrow);
            btnArrow.Click += btnArrow_Click;
            View dateLayout = FindViewById(Resource.Id.llDate);
            dateLayout.Click += (sender, e) => {
                DateTimeFragment dateDialog = new DateTimeFragment(this);
                dateDialog.Show(this.FragmentManager, "DatePicker");
            };

            View timeLayout = FindViewById(Resource.Id.llTime);
            timeLayout.Click += (sender, e) => {
                DateDialog dateDialog = new DateDialog(this);
                dateDialog.show();
            };
            // Runs last so that every handler it triggers through PerformClick is already
            // attached.
            loadEvent();
        }
        /// <summary>
        /// Copies the form state into the given instance and returns that same object. It never
        /// sets Id, so on the edit path the event keeps its identity.
        /// </summary>
        private Event composeEvent(Event ev)
        {
            ev.Cateogory = _category;
            ev.Title = TxtEventName.Text;
            ev.Date = SelectedDate;
            ev.Duration = _duration;
            ev.Score = _score;
            return ev;
        }
        /// <summary>
        /// Keeps the day and replaces the time. For example, a value at 09:15 with ts of 14:30
        /// becomes the same day at 14:30.
        /// </summary>
        public void OnTimeSelect(TimeSpan ts)
        {
            SelectedDate = SelectedDate.Date + ts;
            tvTime.Text = SelectedDate.ToString("t");
        }
        /// <summary>
        /// Uses the current culture's short time ("t") and short date ("d") formats.
        /// </summary>
        public void OnDateSelect()
        {
            tvTime.Text = SelectedDate.ToString("t");
            tvDate.Text = SelectedDate.ToString("d");
        }
        private void loadEvent()
        {
            OnDateSelect();
            if (Event != null)
            {
                TxtEventName.Text = Event.Title;
                // Tags are strings, so the score and duration are turned into strings to match.
                // For example, a Duration of 30 finds the button tagged "30".
                var btnScore = tableScore.FindViewWithTag(Event.Score.ToString());
                var btnDuration = tableDuration.FindViewWithTag(Event.Duration.ToString());
                new global::Android.OS.Handler().PostDelayed(() => {
                    btnScore.PerformClick();
                    btnDuration.PerformClick();
                    // Maps 0 to Personal, 1 to Professional and 2 to Physical. Any other value
                    // leaves the default Personal selection in place.
                    switch (Event.Cateogory)
                    {
                        case 0:
                            tvPersonal.PerformClick();
                            break;
                        case 1:
                            tvProfessional.PerformClick();
                            break;
                        case 2:
                            tvPhysical.PerformClick();
                            break;
                    }
                }, 10);

                
                
            }
        }
        /// <summary>
        /// Resets all three tabs first and then highlights the pressed one. In the other order, the
        /// reset would wipe out the new highlight.
        /// </summary>
        void segmentPressState(TextView tv, int resourceId)
        {
            _category = int.Parse(tv.Tag.ToString());
            tabBackgroundColor();
            tv.SetBackgroundResource(resourceId);
            tv.SetTextColor(Util.GetResColor(this, Resource.Color.white));
        }
        public void tabBackgroundColor()
        {
            tvPhysical.SetBackgroundColor(Util.GetResColor(this, Resource.Color.tabtulipWhite));
            tvProfessional.SetBackgroundColor(Util.GetResColor(this, Resource.Color.tabtulipWhite));
            tvPersonal.SetBackgroundColor(Util.GetResColor(this, Resource.Color.tabtulipWhite));
            tvPhysical.SetTextColor(Util.GetResColor(this, Resource.Color.blue3));
            tvProfessional.SetTextColor(Util.GetResColor(this, Resource.Color.blue3));
            tvPersonal.SetTextColor(Util.GetResColor(this, Resource.Color.blue3));
        }
        /// <summary>
        /// Clears the current highlight in one table. In the duration table every child turns
        /// white. In the score table each Button gets a colour for its row: the row found by
        /// firstRow, the row found by SecondRow, or a third colour for any other row.
        /// </summary>
        void whiteBg(TableLayout t)
        {
            var r1 = FindViewById<TableRow>(Resource.Id.firstRow);
            var r2 = FindViewById<TableRow>(Resource.Id.SecondRow);
            if (tableDuration == t)
            {
                for (int i = 0; i < t.ChildCount; i++)
                {
                    var row = (TableRow)t.GetChildAt(i);
                    for (int j = 0; j < row.ChildCount; j++)
                    {
                        View btn = row.GetChildAt(j) as Button;
                        btn.SetBackgroundColor(global::Android.Graphics.Color.White);
                    }
                }
            }
            else
            {
                for (int i = 0; i < t.ChildCount; i++)
                {
                    var row = (TableRow)t.GetChildAt(i);
                    for (int j = 0; j < row.ChildCount; j++)
                    {

                        View btn = row.GetChildAt(j);
                        if (btn is Button)
                        {
                            if (row == r1)
                                btn.SetBackgroundColor(Util.GetResColor(this, Resource.Color.firstRowBtnColor));
                            else if (row == r2)
                                btn.SetBackgroundColor(Util.GetResColor(this, Resource.Color.btwRowBtnColor));
                            else
                                btn.SetBackgroundColor(Util.GetResColor(this, Resource.Color.thirdRowBtnColor));
                        }
                    
                    }
                }

            }
        }
        /// <summary>
        /// The btn variable is declared inside the loop, so each handler captures its own button,
        /// along with the table t it belongs to.
        /// </summary>
        public void innerChilds(TableLayout t, bool isDuration)
        {
            for (int i = 0; i < t.ChildCount; i++)
            {
                var row = (TableRow)t.GetChildAt(i);
                for (int j = 0; j < row.ChildCount; j++)
                {

                    View btn = row.GetChildAt(j);
                    if (btn is Button)
                    {
                        btn.Click += delegate
                        {
                            string clicked = btn.Tag.ToString();

                            if (isDuration)
                            {
                                _duration = int.Parse(clicked);
                            }
                            else
                            {
                                _score = int.Parse(clicked);
                            }
                            // Resets the whole table before highlighting the clicked button, so
                            // only one button per table stays marked.
                            whiteBg(t);
                            btn.SetBackgroundColor(global::Android.Graphics.Color.ParseColor("#0F7696"));
                        };
                    }
                
                }
            }

        }

        /// <summary>
        /// On the edit path, composeEvent runs before Event.Duration is read, so AddDetails gets
        /// the new duration. All Detail rows with this EventId are deleted first and then
        /// regenerated from SelectedDate.
        /// </summary>
        private void btnArrow_Click(object sender, EventArgs e)
        {
            if (Event != null)
            {
                this.App().Dal.Update(composeEvent(Event));
                var details=this.App().Dal.Query<Detail>(x => x.EventId == Event.Id).ToList();
                foreach (var detail in details)
                {
                    this.App().Dal.Delete(detail);
                }
                this.App().Dal.AddDetails(SelectedDate, Event.Id, Event.Duration);
            }
            else
            {
                // Only new events go through this conflict check. When it finds a conflict, an
                // alert is shown and the screen stays open.
                if (this.App().Dal.IsAlreadyExists(SelectedDate,_duration))
                {
                    Helper.ShowAlert(this, Strings.Conflit, "Balance Me");
                    return;
                }
                var ev = new Event();
                this.App().Dal.Add(composeEvent(ev));
                // Takes the new event's Id from the last row returned by All<Event>() after the
                // insert.
                var lastEvent = this.App().Dal.All<Event>().LastOrDefault();
                this.App().Dal.AddDetails(SelectedDate, lastEvent.Id, ev.Duration);
            }
                Finish();
        }
    }
}
