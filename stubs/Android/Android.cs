// Stand-in for the subset of Mono.Android (Xamarin.Android) that the app calls, in the real API's
// shapes, running on plain .NET: activities, fragments, dialogs, views inflated from the app's
// layout XML, resources, preferences and the main loop are played by Phone; AndroidClientHandler is
// the device's network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace Java.Lang
{
	public class Object
	{
		internal string text;

		public static implicit operator Object(string value) => new Object { text = value };
		public override string ToString() => text ?? base.ToString();
		public override bool Equals(object other) => text == null ? base.Equals(other) : text == (other as Object)?.text;
		public override int GetHashCode() => text?.GetHashCode() ?? base.GetHashCode();
	}
}

namespace Org.Json
{
	public class JSONObject : Java.Lang.Object
	{
		readonly IDictionary<string, string> values;

		public JSONObject(IDictionary<string, string> map) { values = map; }
		/// <summary>
		/// A missing name throws KeyNotFoundException here, whereas Android throws JSONException.
		/// </summary>
		public string GetString(string name) => values[name];
	}
}

namespace Android
{
	public static class Resource
	{
		public static class Layout { public const int SimpleDropDownItem1Line = 17367050; }
	}
}

namespace Android.Runtime
{
	public class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}

	public enum JniHandleOwnership { DoNotTransfer }
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.Text
{
	public enum InputTypes { TextVariationEmailAddress = 32 }
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public void PutString(string key, string value) => values[key] = value;
		public string GetString(string key) => values.GetValueOrDefault(key);
	}

	public class Handler : Java.Lang.Object
	{
		public bool PostDelayed(Action action, long delayMillis)
		{
			Phone.Post(action, delayMillis);
			return true;
		}
	}
}

namespace Android.Content
{
	public enum FileCreationMode { Private }

	public class Context : Java.Lang.Object
	{
		public Context ApplicationContext => Phone.App;
		public Resources Resources { get; } = new Resources();
		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new Preferences(name);
		public virtual void StartActivity(Intent intent) => Phone.Post(() => Phone.Launch(intent, null, -1));
		public void StartActivity(Type type) => StartActivity(new Intent(this, type));
	}

	public class Intent : Java.Lang.Object
	{
		internal readonly Type type;

		public Intent(Context packageContext, Type type) { this.type = type; }
	}

	public class DialogClickEventArgs : EventArgs { }

	public interface ISharedPreferences
	{
		int GetInt(string key, int defValue);
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutString(string key, string value);
		void Apply();
	}

	/// <summary>Kept as JSON in shared_prefs/ of the app's data folder.</summary>
	class Preferences : ISharedPreferences, ISharedPreferencesEditor
	{
		readonly string file;
		readonly Dictionary<string, string> values;

		public Preferences(string name)
		{
			file = System.IO.Path.Combine(Phone.Data, "shared_prefs", name + ".json");
			values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}

		public int GetInt(string key, int defValue) => values.TryGetValue(key, out var v) ? int.Parse(v) : defValue;
		public string GetString(string key, string defValue) => values.GetValueOrDefault(key, defValue);
		/// <summary>
		/// Edit hands back the same object, so a Put is visible to GetInt before Apply. On Android,
		/// an editor's changes show only after Apply or Commit.
		/// </summary>
		public ISharedPreferencesEditor Edit() => this;
		public ISharedPreferencesEditor PutInt(string key, int value) => PutString(key, value.ToString());

		public ISharedPreferencesEditor PutString(string key, string value)
		{
			values[key] = value;
			return this;
		}

		public void Apply()
		{
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(values));
		}
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public Color GetColor(int id) => Phone.Colour(id);
		public Drawable GetDrawable(int id) => Phone.Drawable(id);
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		readonly uint argb;

		Color(uint argb) { this.argb = argb; }
		public static Color White => new Color(0xFFFFFFFF);

		public static Color ParseColor(string colorString)
		{
			// Only hex forms are read. Names such as red, which Android accepts, are not looked up
			// here.
			var value = Convert.ToUInt32(colorString.Substring(1), 16);
			return new Color(colorString.Length == 7 ? value | 0xFF000000 : value);
		}

		public override string ToString() => "#" + (argb & 0xFFFFFF).ToString("X6");
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		/// <summary>Shared by the drawables of one resource until Mutate, as on Android.</summary>
		internal Color?[] state = new Color?[1];
		internal Color? color { get => state[0]; set => state[0] = value; }

		public Drawable Mutate()
		{
			state = (Color?[])state.Clone();
			return this;
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { this.color = color; }
	}

	public class GradientDrawable : Drawable
	{
		public void SetColor(Color argb) => color = argb;
	}
}

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum WindowFeatures { NoTitle = 1 }

	[Flags]
	public enum SoftInput { StateAlwaysHidden = 3, AdjustPan = 32 }

	public class Window : Java.Lang.Object
	{
		/// <summary>
		/// Does nothing in this stub; Android changes how the soft keyboard resizes or pans the
		/// window.
		/// </summary>
		public void SetSoftInputMode(SoftInput mode) { }
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;

		internal LayoutInflater(Context context) { this.context = context; }
		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Phone.Inflate(context, resource);
			if (!attachToRoot) return view;
			root.AddView(view);
			return root;
		}
	}

	public class View : Java.Lang.Object
	{
		event EventHandler click;

		public View(Context context) { Context = context; }
		public Context Context { get; }
		public int Id { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewStates Visibility { get; set; }
		public Drawable Background { get; set; }
		public event EventHandler Click { add => click += value; remove => click -= value; }
		public bool HasOnClickListeners => click != null;

		public bool PerformClick()
		{
			click?.Invoke(this, EventArgs.Empty);
			return click != null;
		}

		public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
		public void SetBackgroundResource(int resid) => Background = Context.Resources.GetDrawable(resid);
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public View FindViewById(int id) => Find(v => v.Id == id);
		public View FindViewWithTag(Java.Lang.Object tag) => Find(v => tag.Equals(v.Tag));
		internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;
	}

	public class ViewGroup : View
	{
		internal readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) { }
		public int ChildCount => children.Count;
		public View GetChildAt(int index) => children[index];
		public void AddView(View child) => children.Add(child);
		public void RemoveAllViews() => children.Clear();
		internal override View Find(Func<View, bool> match) => base.Find(match) ?? children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);
	}
}

namespace Android.Widget
{
	public enum ToastLength { Short, Long }

	public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }

	public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }

	public class TableLayout : LinearLayout { public TableLayout(Context context) : base(context) { } }

	public class TableRow : LinearLayout { public TableRow(Context context) : base(context) { } }

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		/// <summary>
		/// Shows nothing in this stub, unlike Android, which sets the image.
		/// </summary>
		public void SetImageResource(int resId) { }
	}

	public class TextView : View
	{
		public TextView(Context context) : base(context) { }
		public string Text { get; set; } = "";
		public InputTypes InputType { get; set; }
		/// <summary>
		/// The colour is ignored in this stub, unlike Android.
		/// </summary>
		public void SetTextColor(Color color) { }
	}

	public class EditText : TextView { public EditText(Context context) : base(context) { } }

	public class Button : TextView { public Button(Context context) : base(context) { } }

	public class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView(Context context) : base(context) { }
		public ArrayAdapter Adapter { get; set; }

		/// <summary>The adapter's items that start with the typed text, as the drop-down shows them.</summary>
		internal IEnumerable<string> Suggestions => Adapter.items.Where(s => Text != "" && s.StartsWith(Text, StringComparison.OrdinalIgnoreCase));
	}

	public class ListView : ViewGroup
	{
		BaseAdapter adapter;

		public ListView(Context context) : base(context) { }

		public BaseAdapter Adapter
		{
			get => adapter;
			set { adapter = value; adapter.changed += Fill; Fill(); }
		}

		/// <summary>Rows come from GetView, each handed its old row to reuse.</summary>
		void Fill()
		{
			var old = children.ToList();
			children.Clear();
			// Builds a row for every item at once, unlike Android's ListView, which asks the
			// adapter only for the rows on screen.
			for (int i = 0; i < adapter.Count; i++) children.Add(adapter.GetView(i, i < old.Count ? old[i] : null, this));
		}
	}

	public abstract class BaseAdapter : Java.Lang.Object
	{
		internal event Action changed;

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public void NotifyDataSetChanged() => changed?.Invoke();
	}

	public class ArrayAdapter : Java.Lang.Object
	{
		internal readonly List<string> items;

		public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects)
		{
			items = objects.Cast<object>().Select(o => o.ToString()).ToList();
		}
	}

	public class Toast : Java.Lang.Object
	{
		/// <summary>
		/// The duration is ignored; Show only records the text in Phone.Toasts.
		/// </summary>
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
		public void Show() => Phone.Toasts.Add(text);
	}
}

namespace Xamarin.Android.Net
{
	/// <summary>
	/// The device's network: host names map to addresses on this machine (--host NAME=URL); a
	/// request to any other host fails as offline.
	/// </summary>
	public class AndroidClientHandler : HttpClientHandler
	{
		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			if (!Phone.Hosts.TryGetValue(request.RequestUri.Host, out var address))
				throw new HttpRequestException("offline: " + request.RequestUri.Host);
			request.RequestUri = new Uri(new Uri(address), request.RequestUri.PathAndQuery);
			var reply = new TaskCompletionSource<HttpResponseMessage>();
			Phone.Busy(1);
			Task.Run(async () =>
			{
				// The reply is handed on off the main loop, so the caller's continuation is posted to
				// the loop before the request stops counting as in flight.
				try
				{
					var response = await base.SendAsync(request, cancellationToken);
					await response.Content.LoadIntoBufferAsync();
					reply.SetResult(response);
				}
				catch (Exception e)
				{
					reply.SetException(e);
				}
				Phone.Busy(-1);
			});
			return reply.Task;
		}
	}
}
