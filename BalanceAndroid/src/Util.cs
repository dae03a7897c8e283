using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Xamarin.Facebook;

namespace Balance.Android
{
	public static class Util
	{
		public static Color GetResColor(Context context, int id)
		{
			return context.Resources.GetColor(id);
		}
	}

	public static class FragmentHelper
	{
		/// <summary>
		/// Puts the fragment into the activity's content_main container under the given tag.
		/// </summary>
		public static void Replace(Activity activity, Fragment fragment, string tag)
		{
			activity.FragmentManager.BeginTransaction().Replace(Resource.Id.content_main, fragment, tag).Commit();
		}
	}

	/// <summary>
	/// A time wrapped so it can be stored in View.Tag.
	/// </summary>
	public class JDate : Java.Lang.Object
	{
		public DateTime dateTime { get; set; }
	}

	/// <summary>
	/// Hands the Facebook login outcome on to the actions set by the caller.
	/// </summary>
	public class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback where TResult : Java.Lang.Object
	{
		public Action HandleCancel { get; set; }
		public Action<FacebookException> HandleError { get; set; }
		public Action<TResult> HandleSuccess { get; set; }

		public void OnCancel()
		{
			HandleCancel?.Invoke();
		}

		public void OnError(FacebookException error)
		{
			HandleError?.Invoke(error);
		}

		public void OnSuccess(Java.Lang.Object result)
		{
			HandleSuccess?.Invoke((TResult)result);
		}
	}
}
