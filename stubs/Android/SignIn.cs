// Stand-in for the Facebook SDK (Xamarin.Facebook) and Xamarin.Auth's OAuth2Authenticator: each
// sign-in is a plain screen that asks a name and an e-mail, with a sign-in button and Cancel.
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
        /// <summary>Shows the form; the sign-in button hands on the typed name and e-mail.</summary>
        protected void Form(string title, string signIn, Action<string, string> onSignIn, Action onCancel)
        {
            var box = new LinearLayout(this);
            var name = new EditText(this) { Tag = "name" };
            var email = new EditText(this) { Tag = "email" };
            var ok = new Button(this) { Text = signIn };
            var cancel = new Button(this) { Text = "Cancel" };
            ok.Click += (sender, e) => onSignIn(name.Text, email.Text);
            cancel.Click += (sender, e) => onCancel();
            foreach (var view in new View[] { new TextView(this) { Text = title }, name, email, ok, cancel }) box.AddView(view);
            SetContentView(box);
        }
    }

    internal class FacebookActivity : SignInActivity
    {
        protected internal override void OnCreate(Bundle savedInstanceState) => Form("Facebook sign-in", "Log in", (name, email) =>
        {
            Xamarin.Facebook.AccessToken.CurrentAccessToken = new Xamarin.Facebook.AccessToken
            {
                UserId = ((uint)email.Aggregate(17, (h, c) => h * 31 + c)).ToString(), name = name, email = email
            };
            SetResult(Result.Ok);
            Finish();
        }, Finish);
    }

    internal class GoogleActivity : SignInActivity
    {
        /// <summary>Asks the authorize URL for a token for the typed account.</summary>
        protected internal override void OnCreate(Bundle savedInstanceState) => Form("Google sign-in", "Sign in", async (name, email) =>
        {
            var auth = Xamarin.Auth.OAuth2Authenticator.current;
            Xamarin.Auth.Account account = null;
            try
            {
                var reply = await new HttpClient(new AndroidClientHandler()).GetStringAsync(
                    auth.url + "&name=" + Uri.EscapeDataString(name) + "&email=" + Uri.EscapeDataString(email));
                account = new Xamarin.Auth.Account { Username = email };
                foreach (var pair in reply.Split('&').Select(p => p.Split('='))) account.Properties[pair[0]] = Uri.UnescapeDataString(pair[1]);
            }
            catch (HttpRequestException)
            {
            }
            Finish();
            auth.Complete(account);
        }, () =>
        {
            Finish();
            Xamarin.Auth.OAuth2Authenticator.current.Complete(null);
        });
    }
}

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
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

    class CallbackManager : ICallbackManager
    {
        internal IFacebookCallback callback;

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode != LoginManager.RequestCode || callback == null) return false;
            if (resultCode == (int)Result.Ok) callback.OnSuccess(new LoginResult { AccessToken = AccessToken.CurrentAccessToken });
            else callback.OnCancel();
            return true;
        }
    }

    public class FacebookException : Exception { }

    public class FacebookAuthorizationException : FacebookException { }

    public class AccessToken : Java.Lang.Object
    {
        internal string name, email;

        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class GraphResponse : Java.Lang.Object { }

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

        /// <summary>Answers the me-request from the signed-in account, with the fields asked; none without a token.</summary>
        public void ExecuteAsync() => Phone.Post(() =>
        {
            var account = new Dictionary<string, string> { ["id"] = token?.UserId, ["name"] = token?.name, ["email"] = token?.email };
            var fields = Parameters?.GetString("fields")?.Split(',') ?? account.Keys.ToArray();
            callback.OnCompleted(token == null ? null : new JSONObject(fields.ToDictionary(f => f, f => account[f])), new GraphResponse());
        });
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

        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions) =>
            activity.StartActivityForResult(new Intent(activity, typeof(FacebookActivity)), RequestCode);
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
        internal static OAuth2Authenticator current;
        internal readonly string url;

        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
        {
            url = authorizeUrl + "?client_id=" + Uri.EscapeDataString(clientId) + "&scope=" + Uri.EscapeDataString(scope) +
                "&redirect_uri=" + Uri.EscapeDataString(redirectUrl.ToString()) + "&response_type=token";
        }

        public bool AllowCancel { get; set; }
        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        public Intent GetUI(Context context)
        {
            current = this;
            return new Intent(context, typeof(GoogleActivity));
        }

        internal void Complete(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
    }
}
