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

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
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
        public Dialog Dialog { get; private set; }
        public void SetStyle(DialogFragmentStyle style, int theme) { }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.activity;
            Dialog = OnCreateDialog(null);
            var view = OnCreateView(Activity.LayoutInflater, null, null);
            if (view != null) Dialog.SetContentView(view);
            Dialog.Show();
            OnResume();
        }

        public void Dismiss() => Dialog.Dismiss();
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
        protected void AddButton(string text, EventHandler<DialogClickEventArgs> handler, int which)
        {
            var button = new Button(box.Context) { Text = text };
            button.Click += (sender, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            };
            box.AddView(button);
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            Builder Add(string text)
            {
                dialog.box.AddView(new TextView(dialog.box.Context) { Text = text });
                return this;
            }

            public Builder SetTitle(string title) => Add(title);
            public Builder SetMessage(string message) => Add(message);

            public Builder SetView(View view)
            {
                dialog.SetContentView(view);
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.cancelable = cancelable;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.AddButton(text, handler, -1);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.AddButton(text, handler, -2);
                return this;
            }

            public AlertDialog Create() => dialog;
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }

    /// <summary>The date as editable text (2026-12-14) with OK and Cancel.</summary>
    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            var text = new EditText(context) { Text = new DateTime(year, monthOfYear + 1, dayOfMonth).ToString("yyyy-MM-dd") };
            SetContentView(text);
            AddButton("OK", (sender, e) => callBack(this, new DateSetEventArgs(DateTime.ParseExact(text.Text, "yyyy-MM-dd", null))), -1);
            AddButton("Cancel", null, -2);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }
    }

    /// <summary>The time as editable text (14:30) with OK and Cancel.</summary>
    public class TimePickerDialog : AlertDialog
    {
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            var text = new EditText(context) { Text = $"{hourOfDay:00}:{minute:00}" };
            SetContentView(text);
            AddButton("OK", (sender, e) =>
            {
                var time = TimeSpan.ParseExact(text.Text, @"hh\:mm", null);
                callBack(this, new TimeSetEventArgs(time.Hours, time.Minutes));
            }, -1);
            AddButton("Cancel", null, -2);
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }
}
