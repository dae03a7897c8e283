// The device console: a stand-in for the phone that the app runs on (no Android here). It creates
// the app's [Application], starts its MainLauncher activity, then takes commands one a line
// (tap T, type T TEXT, back, quit) and prints the screen once the phone is settled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Balance.Stubs
{
	public class Device
	{
		readonly List<View> shown = new List<View>();

		/// <summary>Starts the app; data is the app's own folder, hosts the network's host map.</summary>
		public string Launch(Assembly app, string data, Dictionary<string, string> hosts)
		{
			System.IO.Directory.CreateDirectory(data);
			// SpecialFolder.Personal is the app's own folder, as on Android (.NET reads it from XDG_DOCUMENTS_DIR).
			foreach (var name in new[] { "HOME", "XDG_DOCUMENTS_DIR" }) Environment.SetEnvironmentVariable(name, System.IO.Path.GetFullPath(data));
			Phone.Reset(app, data, hosts);
			var types = app.GetTypes();
			var application = types.First(t => t.IsDefined(typeof(ApplicationAttribute)));
			Phone.App = (Application)Activator.CreateInstance(application, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			Phone.Run(Phone.App.OnCreate);
			var main = types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Phone.Post(() => Phone.Launch(new Intent(Phone.App, main), null, -1));
			return Settled();
		}

		/// <summary>Carries out one console command and returns the screen after it.</summary>
		public string Run(string command)
		{
			var words = command.Split(' ', 3);
			Phone.Run(() =>
			{
				if (words[0] == "back") Back();
				else if (words[0] == "tap") Find(words[1]).PerformClick();
				else if (words[0] == "type") ((EditText)Find(words[1])).Text = words.Length > 2 ? words[2] : "";
				else throw new ArgumentException("unknown command " + words[0]);
			});
			return Settled();
		}

		View Find(string target) => int.TryParse(target, out var n) ? shown[n - 1] :
			shown.Last(v => v.Id != 0 && Phone.Name("Id", v.Id) == target);

		/// <summary>The dialog on screen: the last one shown by the top activity.</summary>
		static Dialog TopDialog => Phone.Dialogs.LastOrDefault(d => d.owner == Phone.Top);

		static void Back()
		{
			var dialog = TopDialog;
			if (dialog == null) Phone.Top?.Finish();
			else if (dialog.cancelable) dialog.Dismiss();
		}

		string Settled()
		{
			Phone.Settle();
			var screen = new StringBuilder();
			shown.Clear();
			var top = Phone.Top;
			screen.AppendLine(top == null ? "== (app closed)" : "== " + top.GetType().Name);
			if (top != null) Print(top.content, screen);
			var dialog = TopDialog;
			if (dialog != null)
			{
				screen.AppendLine("-- dialog");
				Print(dialog.box, screen);
			}
			foreach (var toast in Phone.Toasts) screen.AppendLine("toast: " + toast);
			foreach (var error in Phone.Errors) screen.AppendLine("error: " + error);
			if (AndroidHUD.AndHUD.Shared.up) screen.AppendLine("HUD up");
			Phone.Toasts.Clear();
			Phone.Errors.Clear();
			return screen.ToString();
		}

		/// <summary>One line a visible view that has an id, a tag or a text, or takes text.</summary>
		void Print(View view, StringBuilder screen)
		{
			if (view.Visibility != ViewStates.Visible) return;
			var text = (view as TextView)?.Text;
			var line = (view.Id != 0 ? " #" + Phone.Name("Id", view.Id) : "") + (view.Tag?.text != null ? " [" + view.Tag.text + "]" : "") +
				(!string.IsNullOrEmpty(text) || view is EditText ? " \"" + text + "\"" : "");
			if (line != "")
			{
				shown.Add(view);
				var colour = view.Background?.color;
				var suggestions = (view as AutoCompleteTextView)?.Suggestions.ToList();
				screen.AppendLine(shown.Count + " " + view.GetType().Name + line + (colour != null ? " " + colour : "") +
					(suggestions?.Count > 0 ? " suggest: " + string.Join(" | ", suggestions) : ""));
			}
			if (view is ViewGroup group) foreach (var child in group.children) Print(child, screen);
		}

		static void Main(string[] args)
		{
			string data = "phone-data";
			var hosts = new Dictionary<string, string>();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--data") data = args[i + 1];
				if (args[i] == "--host") hosts[args[i + 1].Split('=')[0]] = args[i + 1].Split('=', 2)[1];
			}
			var device = new Device();
			Console.Write(device.Launch(Assembly.Load("BalanceAndroid"), data, hosts));
			string line;
			while ((line = Console.ReadLine()?.Trim()) != null && line != "quit")
				if (line != "") Console.Write(device.Run(line));
		}
	}
}
