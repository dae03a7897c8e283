using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Runtime;
using ApiLayer;
using Xamarin.Android.Net;

namespace Balance.Android
{
	/// <summary>
	/// The application: one data layer and one API client for every screen, and the preferences
	/// behind BaseClient.Pref.
	/// </summary>
	[Application]
	public class App : Application
	{
		public Dal Dal { get; private set; }
		public BaseClient client { get; private set; }

		public App(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			Dal = new Dal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "balance.db3"));
			client = new BaseClient(new AndroidClientHandler());
			BaseClient.Pref = new Pref(this);
		}
	}

	public static class AppExtensions
	{
		public static App App(this Context context)
		{
			return (App)context.ApplicationContext;
		}
	}

	/// <summary>
	/// IPref over the app's shared preferences; an unset int reads as 0.
	/// </summary>
	public class Pref : IPref
	{
		readonly ISharedPreferences prefs;

		public Pref(Context context)
		{
			prefs = context.GetSharedPreferences("BalancePref", FileCreationMode.Private);
		}

		public void PutInt(string key, int value)
		{
			prefs.Edit().PutInt(key, value).Apply();
		}

		public int GetInt(string key)
		{
			return prefs.GetInt(key, 0);
		}

		public void PutString(string key, string value)
		{
			prefs.Edit().PutString(key, value).Apply();
		}

		public string GetString(string key)
		{
			return prefs.GetString(key, null);
		}
	}
}
