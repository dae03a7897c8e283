// Stand-ins for the Facebook SDK (Xamarin.Facebook) and Xamarin.Auth's OAuth2Authenticator: each
// sign-in is a plain screen that asks a name and an e-mail, with Sign in and Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Org.Json;
using Xamarin.Android.Net;
using Xamarin.Facebook.Login;

namespace Android.Runtime
{
	internal class SignInActivity : Activity
	{
		internal static string title;
		internal static Action<Activity, string, string> signIn;
		internal static Action<Activity> cancel;

		protected internal override void OnCreate(Bundle savedInstanceState)
		{
			var box = new LinearLayout(this);
			var name = new EditText(this) { Tag = "name" };
			var email = new EditText(this) { Tag = "email" };
			var ok = new Button(this) { Text = "Sign in" };
			var no = new Button(this) { Text = "Cancel" };
			ok.Click += (sender, e) => signIn(this, name.Text, email.Text);
			no.Click += (sender, e) => cancel(this);
			foreach (var view in new View[] { new TextView(this) { Text = title }, name, email, ok, no }) box.AddView(view);
			SetContentView(box);
		}
	}
}

namespace Xamarin.Facebook
{
	public static class FacebookSdk
	{
		/// <summary>
		/// Does nothing in this stub, whereas the real call sets the SDK up for the application.
		/// </summary>
		public static void SdkInitialize(Context applicationContext) { }
	}

	public interface ICallbackManager
	{
		bool OnActivityResult(int requestCode, int resultCode, Intent data);
	}

	public interface IFacebookCallback
	{
		void OnCancel();
		void OnError(FacebookException error);
		void OnSuccess(Java.Lang.Object result);
	}

	public static class CallbackManagerFactory
	{
		public static ICallbackManager Create() => new CallbackManager();
	}

	/// <summary>Hands the sign-in screen's result on to the registered callback.</summary>
	class CallbackManager : ICallbackManager
	{
		internal IFacebookCallback callback;

		/// <summary>
		/// OnError is never called here: an OK result gives OnSuccess with the current token and
		/// any other result gives OnCancel.
		/// </summary>
		public bool OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			if (requestCode != LoginManager.RequestCode) return false;
			if (resultCode == (int)Result.Ok) callback.OnSuccess(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
			else callback.OnCancel();
			return true;
		}
	}

	public class FacebookException : Exception { }

	public class FacebookAuthorizationException : FacebookException { }

	public class GraphResponse : Java.Lang.Object { }

	public class AccessToken : Java.Lang.Object
	{
		internal Dictionary<string, string> me;

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId => me["id"];
	}

	public class GraphRequest : Java.Lang.Object
	{
		AccessToken token;
		IGraphJSONObjectCallback callback;

		public interface IGraphJSONObjectCallback
		{
			void OnCompleted(JSONObject @object, GraphResponse response);
		}

		public Bundle Parameters { get; set; }

		public static GraphRequest NewMeRequest(AccessToken accessToken, IGraphJSONObjectCallback callback) =>
			new GraphRequest { token = accessToken, callback = callback };

		/// <summary>Answers the me-request with the asked fields of the signed-in account; none without one.</summary>
		public void ExecuteAsync() => Phone.Post(() => callback.OnCompleted(
			token == null ? null : new JSONObject(Parameters.GetString("fields").Split(',').ToDictionary(f => f, f => token.me[f])), new GraphResponse()));
	}
}

namespace Xamarin.Facebook.Login
{
	public class LoginResult : Java.Lang.Object
	{
		public AccessToken AccessToken { get; internal set; }
	}

	public class LoginManager : Java.Lang.Object
	{
		internal const int RequestCode = 64206;

		public static LoginManager Instance { get; } = new LoginManager();

		public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) =>
			((CallbackManager)callbackManager).callback = callback;

		public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
		{
			SignInActivity.title = "Facebook sign-in";
			SignInActivity.signIn = (screen, name, email) =>
			{
				// The user id is a hash of the typed e-mail, not one issued by Facebook, so the
				// same e-mail always gives the same id.
				var id = ((uint)email.Aggregate(17, (h, c) => h * 31 + c)).ToString();
				AccessToken.CurrentAccessToken = new AccessToken { me = new Dictionary<string, string> { ["id"] = id, ["name"] = name, ["email"] = email } };
				screen.SetResult(Result.Ok);
				screen.Finish();
			};
			SignInActivity.cancel = screen => screen.Finish();
			activity.StartActivityForResult(new Intent(activity, typeof(SignInActivity)), RequestCode);
		}
	}
}

namespace Xamarin.Auth
{
	public class Account
	{
		public string Username { get; set; }
		public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
	}

	public class AuthenticatorCompletedEventArgs : EventArgs
	{
		public AuthenticatorCompletedEventArgs(Account account) { Account = account; }
		public Account Account { get; }
		public bool IsAuthenticated => Account != null;
	}

	public class OAuth2Authenticator
	{
		readonly string url;

		public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
		{
			url = $"{authorizeUrl}?client_id={E(clientId)}&scope={E(scope)}&redirect_uri={E(redirectUrl.ToString())}&response_type=token";
		}

		/// <summary>
		/// Stored but never read: the stub's sign-in screen always offers Cancel.
		/// </summary>
		public bool AllowCancel { get; set; }
		public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

		/// <summary>Sign in asks the authorize URL for a token for the typed account.</summary>
		public Intent GetUI(Context context)
		{
			SignInActivity.title = "Google sign-in";
			SignInActivity.signIn = async (screen, name, email) =>
			{
				Account account = null;
				try
				{
					// Unlike Xamarin.Auth, no provider page or redirect is shown: the authorize
					// URL is asked directly and its reply body read as key=value pairs, and a
					// failed request ends in Completed without an account rather than in an Error
					// event.
					var reply = await new HttpClient(new AndroidClientHandler()).GetStringAsync(url + "&name=" + E(name) + "&email=" + E(email));
					account = new Account { Username = email };
					foreach (var pair in reply.Split('&').Select(p => p.Split('='))) account.Properties[pair[0]] = Uri.UnescapeDataString(pair[1]);
				}
				catch (HttpRequestException)
				{
				}
				Complete(screen, account);
			};
			SignInActivity.cancel = screen => Complete(screen, null);
			return new Intent(context, typeof(SignInActivity));
		}

		void Complete(Activity screen, Account account)
		{
			screen.Finish();
			Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
		}

		static string E(string value) => Uri.EscapeDataString(value);
	}
}
