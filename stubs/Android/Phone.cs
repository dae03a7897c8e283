// Stand-in for the phone itself (no Android runs here): the state behind the Mono.Android stand-in
// in this folder. One main loop, the activity stack, dialogs, toasts, the network's host map, and
// the app's resources read from its own Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
	/// <summary>
	/// Stands in for the Android resource lookups, and most of it has no real counterpart. Colours
	/// are read by name from values/colors.xml alone. A drawable keeps only its shape's solid
	/// colour, and a drawable with no XML file gives a bare Drawable.
	/// </summary>
	internal static class Phone
	{
		internal static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		internal static readonly List<Activity> Activities = new List<Activity>();
		internal static readonly List<Dialog> Dialogs = new List<Dialog>();
		internal static readonly List<string> Toasts = new List<string>(), Errors = new List<string>();
		internal static Dictionary<string, string> Hosts;
		internal static Application App;
		internal static string Data;
		static readonly List<(DateTime due, Action run)> queue = new List<(DateTime, Action)>();
		static int inFlight;
		static Type resource;
		static readonly Dictionary<string, XElement> files = new Dictionary<string, XElement>();
		static readonly Dictionary<int, Color?[]> states = new Dictionary<int, Color?[]>();

		internal static Activity Top => Activities.LastOrDefault();

		class Loop : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));
		}

		internal static void Reset(Assembly app, string data, Dictionary<string, string> hosts)
		{
			Activities.Clear(); Dialogs.Clear(); Toasts.Clear(); Errors.Clear(); queue.Clear();
			inFlight = 0; Hosts = hosts; Data = data;
			Xamarin.Facebook.AccessToken.CurrentAccessToken = null;
			AndroidHUD.AndHUD.Shared.up = false;
			resource = app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName);
			SynchronizationContext.SetSynchronizationContext(new Loop());
		}

		internal static void Post(Action run, long delayMillis = 0)
		{
			lock (queue)
			{
				var due = DateTime.UtcNow.AddMilliseconds(delayMillis);
				queue.Insert(queue.FindLastIndex(q => q.due <= due) + 1, (due, run));
				Monitor.PulseAll(queue);
			}
		}

		internal static void Busy(int change)
		{
			lock (queue) { inFlight += change; Monitor.PulseAll(queue); }
		}

		/// <summary>Runs the loop until nothing is due on it and no request is in flight.</summary>
		internal static void Settle()
		{
			while (true)
			{
				Action next = null;
				lock (queue)
				{
					var wait = queue.Count > 0 ? queue[0].due - DateTime.UtcNow : Timeout.InfiniteTimeSpan;
					if (queue.Count == 0 && inFlight == 0) return;
					if (queue.Count > 0 && wait <= TimeSpan.Zero) { next = queue[0].run; queue.RemoveAt(0); }
					else Monitor.Wait(queue, wait);
				}
				if (next != null) Run(next);
			}
		}

		internal static void Run(Action action)
		{
			try { action(); }
			catch (Exception e) { Errors.Add(e.GetType().Name + ": " + e.Message); }
		}

		internal static void Launch(Intent intent, Activity caller, int requestCode)
		{
			var activity = (Activity)Activator.CreateInstance(intent.type);
			activity.caller = caller;
			activity.requestCode = requestCode;
			if (Top != null) Top.resumed = false;
			Activities.Add(activity);
			activity.OnCreate(null);
			if (Activities.Contains(activity)) activity.Resume();
		}

		internal static int Id(string kind, string name) => (int)resource.GetNestedType(kind).GetField(name).GetValue(null);

		internal static string Name(string kind, int id) =>
			resource.GetNestedType(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;

		/// <summary>A resource file, read once: rows and colours ask for the same files on every bind.</summary>
		static XElement Xml(string folder, string name)
		{
			var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", folder, name + ".xml");
			if (!files.TryGetValue(file, out var xml)) files[file] = xml = File.Exists(file) ? XElement.Load(file) : null;
			return xml;
		}

		internal static Color Colour(int id) =>
			Color.ParseColor(Xml("values", "colors").Elements().First(e => (string)e.Attribute("name") == Name("Color", id)).Value);

		internal static Drawable Drawable(int id)
		{
			var shape = Xml("drawable", Name("Drawable", id));
			if (shape == null) return new Drawable();
			var drawable = new GradientDrawable();
			if (!states.TryGetValue(id, out var state))
				states[id] = state = new Color?[] { Color.ParseColor((string)shape.Element("solid").Attribute(android + "color")) };
			drawable.state = state;
			return drawable;
		}

		internal static View Inflate(Context context, int layout) => Inflate(context, Xml("layout", Name("Layout", layout)));

		static View Inflate(Context context, XElement x)
		{
			string A(string name) => (string)x.Attribute(android + name);
			// Only id, tag, text, visibility and a @drawable or @color background are read from
			// each element, whereas Android's inflater also applies sizes, padding and every other
			// attribute.
			var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + x.Name.LocalName), context);
			if (A("id") is string id) view.Id = Id("Id", id.Substring(id.IndexOf('/') + 1));
			if (A("tag") is string tag) view.Tag = tag;
			if (view is TextView text) text.Text = A("text") ?? "";
			view.Visibility = A("visibility") == "gone" ? ViewStates.Gone : A("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			var background = A("background")?.Split('/');
			if (background?[0] == "@drawable") view.Background = Drawable(Id("Drawable", background[1]));
			if (background?[0] == "@color") view.SetBackgroundColor(Colour(Id("Color", background[1])));
			foreach (var child in x.Elements()) ((ViewGroup)view).AddView(Inflate(context, child));
			return view;
		}
	}
}
