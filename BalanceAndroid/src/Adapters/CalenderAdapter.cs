/*
 * Binds one list row per configured daily hour, and each row shows that hour, its AM/PM marker and
 * the event stored for that hour on the weekday chosen in DailyViewFragment. Hours come from
 * DateHelper.DailyHoursFromPref, and the event comes from EventHelper through the app's Dal. Rows
 * are recycled through a ViewHolder kept in the view's Tag. Tapping a row's button sets static
 * fields on AddCalendrEvent and then starts that activity.
 */
using System;
using System.Collections.Generic;
using ApiLayer;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Balance.Android.Acitivities;


namespace Balance.Android.Adapters
{
	
	public class CalenderAdapter: BaseAdapter
	{
		public DailyViewFragment context;
		public bool bb;

		/// <summary>
		/// Row times, loaded in the constructor and reloaded by UpdateData; Count returns their
		/// number and GetView indexes into them by position.
		/// </summary>
		List<DateTime> Hours;
		public CalenderAdapter(DailyViewFragment con)
		{
			this.context = con;
			Hours = DateHelper.DailyHoursFromPref();
		}
		#region implemented abstract members of BaseAdapter

		public override int Count
		{
			get
			{
				return Hours.Count;
			}
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		/// <summary>
		/// Call this after the stored hours change, so the list redraws its rows against the
		/// reloaded list.
		/// </summary>
		public void UpdateData()
		{
			Hours = DateHelper.DailyHoursFromPref();
			NotifyDataSetChanged();
		}

		public override long GetItemId(int position)
		{
			return 0;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = Hours[position];

			var view = convertView;

			// A recycled row carries its holder in Tag; a null convertView, or one without a
			// holder, gets a freshly inflated row whose child views are cached once.
			var holder = view?.Tag as ViewHolder;

			if (holder==null)
			{
				holder = new ViewHolder();
				view = context.Activity.LayoutInflater.Inflate(Resource.Layout.CalenderViewItem, null);

				holder.time = view.FindViewById<TextView>(Resource.Id.timeTV);
				holder.AmPm = view.FindViewById<TextView>(Resource.Id.AmPM);
				holder.TxtScore = view.FindViewById<TextView>(Resource.Id.txtScore);
				holder.TextViewTitle = view.FindViewById<TextView>(Resource.Id.textView_title);


				holder.NextButton = view.FindViewById<LinearLayout>(Resource.Id.linearLayout_nextButton);
				holder.GrayContainer = view.FindViewById<LinearLayout>(Resource.Id.Gray_Container);
				holder.ImageViewCategory = view.FindViewById<ImageView>(Resource.Id.imageView_Category);
				view.Tag = holder;
			}
			// "hh" is the 12-hour clock and "tt" is the designator, so a 14:30 slot shows "02:30"
			// and "PM".
			holder.time.Text = item.ToString("hh:mm");
			holder.AmPm.Text = item.ToString("tt");



			// Joins the selected weekday with this row's time of day to form the moment the event
			// is looked up by.
			var _date = EventHelper.GetDateTime(DailyViewFragment.SelectedDayOfWeek, item);

			// Only the first detail of the slot is shown; a slot without its event shows empty.
			var single = EventHelper.GetSelectedEvent(context.Activity.App().Dal, _date);
			if (single != null)
			{
				holder.TxtScore.Text = single.Score.ToString();


				updateGrayContainer(holder.GrayContainer, single.Score);
				holder.TextViewTitle.Text = single.Title;
				setCategoryIcon(holder.ImageViewCategory, single.Cateogory);
			}
			else
			{
				// Recycled rows keep their background drawable, so an empty slot must reset
				// every field a filled one set.
				var drawable = (GradientDrawable)holder.GrayContainer.Background.Mutate();
				drawable.SetColor(global::Android.Graphics.Color.ParseColor("#F4F4F4"));

				holder.TxtScore.Text = string.Empty;

				holder.TextViewTitle.Text = string.Empty;

				// Index 5 falls to the default branch, which hides the icon.
				setCategoryIcon(holder.ImageViewCategory, 5);
			}
			// The Tag is rewritten on every bind, so the handler attached to a recycled button
			// reads the row's current time and not the time it was first bound with.
			holder.NextButton.Tag = new JDate { dateTime = item };
			// Without this check each rebind of a recycled row would add another handler, and one
			// tap would open the activity several times.
			if (!holder.NextButton.HasOnClickListeners)
			{
				holder.NextButton.Click += delegate
				{
					var time = (holder.NextButton.Tag as JDate).dateTime;
					AddCalendrEvent.SelectedDate = EventHelper.GetDateTime(DailyViewFragment.SelectedDayOfWeek, time);

					// AddCalendrEvent reads the slot from these static fields, so they must be set
					// before StartActivity.
					AddCalendrEvent.Event = EventHelper.GetSelectedEvent(context.Activity.App().Dal, AddCalendrEvent.SelectedDate);
					context.StartActivity(new global::Android.Content.Intent(context.Activity, typeof(AddCalendrEvent)));
				};
			}

			return view;
		}

		/// <summary>
		/// Categories 0, 1 and 2 map to icons 2, 3 and 1. Any other value makes the icon Invisible,
		/// so it still keeps its layout space.
		/// </summary>
		void setCategoryIcon(ImageView imageView, int index)
		{
			imageView.Visibility = ViewStates.Visible;
			switch (index)
			{
				case 0:
					imageView.SetImageResource(Resource.Drawable.txt_icon_2);
					break;
				case 1:
					imageView.SetImageResource(Resource.Drawable.txt_icon_3);
					break;
				case 2:
					imageView.SetImageResource(Resource.Drawable.txt_icon_1);
					break;
				default:
					imageView.Visibility = ViewStates.Invisible;
					break;
			}
		}
		void updateGrayContainer(LinearLayout container, int score)
		{
			// Mutate so the color stays this row's, not the state shared by rows of one resource.
			var drawable = (GradientDrawable)container.Background.Mutate();
			// Score bands are 0–3 dark, 4–7 medium and 8–10 light, so a score of 6 gets the medium
			// gray. A score outside 0–10 leaves the drawable's current color unchanged.
			if (score >=0 && score < 4)
			{
				//GRAY_DARK_COLOR
				drawable.SetColor(Util.GetResColor(context.Activity, Resource.Color.GrayDarkColor));

			}
			else if (score > 3 && score < 8)
			{
				drawable.SetColor(Util.GetResColor(context.Activity, Resource.Color.GrayMediumColor));
			}
			else if (score >= 8 && score < 11)
			{
				drawable.SetColor(Util.GetResColor(context.Activity, Resource.Color.GrayLightColor));
			}

		}

		#endregion
	}


}
