// Stand-in for Android.App of Mono.Android (Xamarin.Android): the activity lifecycle, fragments and
// dialogs as far as the app uses them, played on the phone stand-in's main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1 }

	public enum DialogFragmentStyle { Normal, NoTitle }

	public class ApplicationAttribute : Attribute { }

	public class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	public class Application : Context
	{
		public Application(IntPtr javaReference, JniHandleOwnership transfer) { }
		public virtual void OnCreate() { }
	}

	public class Activity : Context
	{
		internal View content;
		internal bool resumed;
		internal Activity caller;
		internal int requestCode;
		internal readonly List<Fragment> fragments = new List<Fragment>();
		Result result;

		public LayoutInflater LayoutInflater => new LayoutInflater(this);
		public Window Window { get; } = new Window();
		public FragmentManager FragmentManager => new FragmentManager(this);
		/// <summary>
		/// Always returns true and changes nothing, where Android removes the title bar.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) => true;
		protected internal virtual void OnCreate(Bundle savedInstanceState) { }
		protected internal virtual void OnResume() { }
		protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public void SetContentView(int layoutResID) => content = LayoutInflater.Inflate(layoutResID, null);
		public void SetContentView(View view) => content = view;
		public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);
		public View FindViewById(int id) => content.FindViewById(id);
		public void StartActivityForResult(Intent intent, int requestCode) => Phone.Post(() => Phone.Launch(intent, this, requestCode));
		public void SetResult(Result resultCode) => result = resultCode;

		/// <summary>Closes the screen; the caller gets its result, then the screen below resumes.</summary>
		public void Finish()
		{
			if (!Phone.Activities.Remove(this)) return;
			Phone.Dialogs.RemoveAll(d => d.owner == this);
			Phone.Post(() =>
			{
				caller?.OnActivityResult(requestCode, result, null);
				var top = Phone.Top;
				if (top != null && !top.resumed) top.Resume();
			});
		}

		internal void Resume()
		{
			resumed = true;
			OnResume();
			foreach (var fragment in fragments.ToList()) fragment.OnResume();
		}
	}

	public class Fragment : Java.Lang.Object
	{
		public Activity Activity { get; internal set; }
		public Bundle Arguments { get; set; }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnResume() { }
		public void StartActivity(Intent intent) => Activity.StartActivity(intent);
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal readonly Activity activity;

		internal FragmentManager(Activity activity) { this.activity = activity; }
		public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity);
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly Activity activity;
		int container;
		Fragment fragment;

		internal FragmentTransaction(Activity activity) { this.activity = activity; }

		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			container = containerViewId;
			this.fragment = fragment;
			return this;
		}

		public int Commit()
		{
			var box = activity.FindViewById<ViewGroup>(container);
			fragment.Activity = activity;
			box.RemoveAllViews();
			// Runs at once, whereas Android's Commit schedules the change for later. It also drops
			// every fragment of the activity, not only the one in this container.
			activity.fragments.Clear();
			activity.fragments.Add(fragment);
			var view = fragment.OnCreateView(activity.LayoutInflater, box, null);
			if (view != null) box.AddView(view);
			if (activity.resumed) fragment.OnResume();
			return 0;
		}
	}

	public class DialogFragment : Fragment
	{
		Dialog dialog;

		/// <summary>
		/// Ignored in this stub; on Android, the style and theme change how the dialog looks.
		/// </summary>
		public void SetStyle(DialogFragmentStyle style, int theme) { }
		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

		public void Show(FragmentManager manager, string tag)
		{
			Activity = manager.activity;
			// Builds and shows the dialog at once, whereas Android's Show commits a fragment
			// transaction and creates the dialog later.
			dialog = OnCreateDialog(null);
			var view = OnCreateView(Activity.LayoutInflater, null, null);
			if (view != null) dialog.SetContentView(view);
			dialog.Show();
			OnResume();
		}

		public void Dismiss() => dialog.Dismiss();
	}

	public class Dialog : Java.Lang.Object
	{
		internal readonly Activity owner;
		internal readonly LinearLayout box;
		internal bool cancelable = true;

		public Dialog(Context context)
		{
			owner = context as Activity;
			box = new LinearLayout(context);
		}

		public void SetContentView(View view) => box.AddView(view);

		public void Show()
		{
			if (!Phone.Dialogs.Contains(this)) Phone.Dialogs.Add(this);
		}

		public void Dismiss() => Phone.Dialogs.Remove(this);
	}

	public class AlertDialog : Dialog
	{
		protected AlertDialog(Context context) : base(context) { }

		/// <summary>A button that calls its handler, then closes the dialog.</summary>
		void AddButton(string text, EventHandler<DialogClickEventArgs> handler)
		{
			var button = new Button(box.Context) { Text = text };
			button.Click += (sender, e) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs());
				Dismiss();
			};
			box.AddView(button);
		}

		/// <summary>A picker as an editable text, with OK, which hands on the text, and Cancel.</summary>
		protected void Picker(string value, Action<string> set)
		{
			var text = new EditText(box.Context) { Text = value };
			SetContentView(text);
			AddButton("OK", (sender, e) => set(text.Text));
			AddButton("Cancel", null);
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;

			public Builder(Context context) { dialog = new AlertDialog(context); }
			public Builder SetTitle(string title) => SetView(new TextView(dialog.box.Context) { Text = title });
			public Builder SetMessage(string message) => SetTitle(message);
			public Builder SetView(View view) => Set(() => dialog.SetContentView(view));
			public Builder SetCancelable(bool cancelable) => Set(() => dialog.cancelable = cancelable);
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(() => dialog.AddButton(text, handler));
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(() => dialog.AddButton(text, handler));
			public AlertDialog Create() => dialog;

			Builder Set(Action change)
			{
				change();
				return this;
			}
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
	}

	public class DatePickerDialog : AlertDialog
	{
		public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
		{
			Picker(new DateTime(year, monthOfYear + 1, dayOfMonth).ToString("yyyy-MM-dd"),
				text => callBack(this, new DateSetEventArgs { Date = DateTime.ParseExact(text, "yyyy-MM-dd", null) }));
		}

		public class DateSetEventArgs : EventArgs
		{
			public DateTime Date { get; internal set; }
		}
	}

	public class TimePickerDialog : AlertDialog
	{
		public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
		{
			Picker($"{hourOfDay:00}:{minute:00}", text =>
			{
				var time = TimeSpan.ParseExact(text, @"hh\:mm", null);
				callBack(this, new TimeSetEventArgs { HourOfDay = time.Hours, Minute = time.Minutes });
			});
		}

		public class TimeSetEventArgs : EventArgs
		{
			public int HourOfDay { get; internal set; }
			public int Minute { get; internal set; }
		}
	}
}
