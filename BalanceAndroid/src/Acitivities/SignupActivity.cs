/*
 * Serves as the launcher screen and offers email sign-up, email login, password reset, and sign-in
 * through Facebook or Google. One inputContainer switches between modes. When its first child is
 * visible, the main button registers; when that child is hidden, the login button logs in; a press
 * of either button in the other mode only switches the mode. A successful sign-in stores a user
 * payload and a LoginKey type in BaseClient.Pref and opens CurrentSituationActivity. Stored data
 * from an earlier sign-in sends the user to MenuActivity instead. Facebook results come back
 * through OnActivityResult to callbackManager, whose callbacks call UpdateUI, and the profile it
 * requests arrives in OnCompleted.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using AndroidHUD;
using ApiLayer;
using Android.Views;
using Android.Widget;
using Android.Content;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Org.Json;
using Xamarin.Auth;

namespace Balance.Android.Acitivities
{
    [Activity(MainLauncher = true, WindowSoftInputMode = SoftInput.AdjustPan,ScreenOrientation = ScreenOrientation.Portrait)]
    public class SignupActivity : Activity, GraphRequest.IGraphJSONObjectCallback
    {
        /// <summary>
        /// The value is only ever set back to NONE, on cancel and on authorization errors, in the
        /// login callback.
        /// </summary>
        private enum PendingAction
        {
            NONE,
            POST_PHOTO,
            POST_STATUS_UPDATE
        }
        PendingAction pendingAction = PendingAction.NONE;
        /// <summary>
        /// Created in OnCreate, registered with LoginManager, and fed every activity result. It has
        /// to exist before OnActivityResult runs.
        /// </summary>
        ICallbackManager callbackManager;
        EditText TxtFirstname, TxtLastname, TxtEmail, TxtPassword;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.mainSignup);

            // The SDK is initialized before CallbackManagerFactory and LoginManager are used
            // below.
            FacebookSdk.SdkInitialize(this.ApplicationContext);
            callbackManager = CallbackManagerFactory.Create();
            progress = new ProgressDialog(this);
            TxtFirstname = FindViewById<EditText>(Resource.Id.txtFirstname);
            TxtLastname = FindViewById<EditText>(Resource.Id.txtLastname);
            TxtEmail = FindViewById<EditText>(Resource.Id.txtEmail);
            TxtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            getStartedBtn = FindViewById<LinearLayout>(Resource.Id.getStartedBtn);
            signUpFacebook = FindViewById<LinearLayout>(Resource.Id.signUpFacebook);
            signUpGoogle = FindViewById<LinearLayout>(Resource.Id.signUpGoogle);
            inputContainer = FindViewById<LinearLayout>(Resource.Id.inputContainer);

            // The first press shows the sign-up fields and a second press registers. The click
            // handler does not await the registration task.
            getStartedBtn.Click += (sender, e) => {
                if (inputContainer.GetChildAt(0).Visibility == ViewStates.Visible)
                    registerUser().ConfigureAwait(false);
                else
                    toggleInputs(false);
            };
            // A stored Facebook profile counts as an existing sign-in, so the user goes straight
            // to MenuActivity without a new login.
            signUpFacebook.Click += (sender, e) => {
                string storedResult = BaseClient.Pref.GetString("FBDataKey");

                if (!string.IsNullOrEmpty(storedResult))
                {
                    StartActivity(typeof(MenuActivity));
                    
                    return;
                }
                LoginByFacebook();
            };
            signUpGoogle.Click += (sender, e) => {
                string storedResult = BaseClient.Pref.GetString("GPlusKey");

                if (!string.IsNullOrEmpty(storedResult))
                {
                    StartActivity(typeof(MenuActivity));
                    return;
                }
                    

                LoginByGoogle();
            };
            FindViewById(Resource.Id.forgotPassword).Click += (sender, e) => {
                inputDialog();
            };
            // Mirrors the sign-up button. When the fields are shown, the first press hides them
            // (login mode), and the next press logs in.
            FindViewById(Resource.Id.btnlogin).Click += (sender, e) => {
                if (inputContainer.GetChildAt(0).Visibility == ViewStates.Gone)
                    loginUser();
                else
                   toggleInputs(true);

            };




            // A stored Balance login opens MenuActivity at once. OnCreate still goes on to
            // register the Facebook callback, and this activity is not finished.
            if (BaseClient.Pref.GetInt("LoginKey")==(int)LoginType.Balance)
            {
                StartActivity(typeof(MenuActivity));
            }
            // Success, cancel and error all end in UpdateUI. The pending action is cleared on
            // cancel, and on error only for a FacebookAuthorizationException.
            var callback = new FacebookCallback<Xamarin.Facebook.Login.LoginResult>
            {

                HandleSuccess = loginResult =>
                {
                    UpdateUI();
                },
                HandleCancel = () =>
                {
                    if (pendingAction != PendingAction.NONE)
                    {
                        pendingAction = PendingAction.NONE;
                    }
                    UpdateUI();
                },
                HandleError = loginError =>
                {
                    if (pendingAction != PendingAction.NONE &&
                             (loginError is FacebookAuthorizationException))
                    {

                        pendingAction = PendingAction.NONE;
                    }
                    UpdateUI();
                }
            };
            LoginManager.Instance.RegisterCallback(callbackManager, callback);
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Passes the result on to the Facebook SDK, which is how the login outcome reaches the
            // callback registered in OnCreate.
            callbackManager.OnActivityResult(requestCode, (int)resultCode, data);
        }
        public ProgressDialog progress;
        LinearLayout inputContainer, getStartedBtn, signUpFacebook, signUpGoogle;
        /// <summary>
        /// Asks for an email in a dialog. An empty entry shows an alert and sends nothing.
        /// Otherwise it posts { email } to Forgot_Password behind a black-masked HUD. Both
        /// callbacks dismiss the HUD, and only success shows the confirmation message.
        /// </summary>
        public void inputDialog()
        {
            var passwordResetAlert = new global::Android.App.AlertDialog.Builder(this);
            passwordResetAlert.SetTitle(Strings.ForgotPassword);
            passwordResetAlert.SetMessage("Please enter your email");

            EditText emailInput = new EditText(this);
            emailInput.InputType = global::Android.Text.InputTypes.TextVariationEmailAddress;
            passwordResetAlert.SetView(emailInput);

            passwordResetAlert.SetPositiveButton("OK", (senderAlert, args) => {

                string email = emailInput.Text;

                if (string.IsNullOrEmpty(email))
                {
                    Helper.ShowAlert(this, "Email is required", "Balance Me");
                    return;
                }

                AndHUD.Shared.Show(this, null, -1, MaskType.Black, null, null, true);
                var model = new {
                    email = email
                };

                this.App().client.Post<string>(Urls.Forgot_Password, model, (t) =>
                {
                    AndHUD.Shared.Dismiss();
                    Helper.ShowAlert(this, string.Format("An email has been sent to {0} with further instructions", email), "Balance Me");

                }, () =>
                {
                    AndHUD.Shared.Dismiss();
                }).ConfigureAwait(false);
            });

            passwordResetAlert.SetNegativeButton("Cancel", (senderAlert, args) => {

            });

            Dialog passwordResetDialog = passwordResetAlert.Create();
            passwordResetDialog.Show();
        }
        /// <summary>
        /// Skips OAuth when a Google profile is already stored. Otherwise it builds an
        /// authenticator from the scope and endpoints in AuthDetails.
        /// </summary>
        void LoginByGoogle()
        {
            string storedResult = BaseClient.Pref.GetString("GPlusKey");

            if (!string.IsNullOrEmpty(storedResult))
            {
                StartActivity(typeof(MenuActivity));
                return;
            }
            var auth = new OAuth2Authenticator(
                clientId: "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",
                scope: AuthDetails.GPlusPermission,
                authorizeUrl: new Uri(AuthDetails.GPlusAuthorizeUrl),
                redirectUrl: new Uri(AuthDetails.GPlusRedirectUrl));
            configureOAuth(auth, "Google");
        }
        void LoginByFacebook()
        {
            // The outcome returns through OnActivityResult to the callback registered in OnCreate.
            LoginManager.Instance.LogInWithReadPermissions(this, new string[] { "email", "public_profile", "user_about_me" });
        }
        void checkExternalLogin(string provider)
        {
        }
        /// <summary>
        /// Login mode hides the first three input children and the forgot-password link, and
        /// sign-up mode shows them.
        /// </summary>
        void toggleInputs(bool isLogin)
        {
            if (isLogin)
                updateVisibility(ViewStates.Gone);
            else
                updateVisibility(ViewStates.Visible);

        }
        /// <summary>
        /// Only children 0 to 2 change. Any later children of inputContainer keep their visibility
        /// in both modes.
        /// </summary>
        void updateVisibility(ViewStates state)
        {
            inputContainer.GetChildAt(0).Visibility = state;
            inputContainer.GetChildAt(1).Visibility = state;
            inputContainer.GetChildAt(2).Visibility = state;
            FindViewById(Resource.Id.forgotPassword).Visibility = state;
        }
        /// <summary>
        /// On Completed, a failed authentication shows a toast. Otherwise the access_token property
        /// is read (TryGetValue leaves it null when absent) and inserted into Urls.Google_URL to
        /// fetch the Google profile. The name, email and picture go into a Login, which is
        /// serialized by AppHelper.LoginToStr and saved under GPlusKey together with LoginKey
        /// GooglePlus. Then CurrentSituationActivity opens. A failed profile fetch only writes to
        /// the console.
        /// </summary>
        void configureOAuth(OAuth2Authenticator auth, string provider)
        {
            auth.AllowCancel = true;
            auth.Completed += (sender, e) => {

                if (!e.IsAuthenticated)
                {
                    Toast.MakeText(this, "Fail to authenticate!", ToastLength.Short).Show();
                    return;
                }
                else
                {
                    string access_token;
                    e.Account.Properties.TryGetValue("access_token", out access_token);

                    var request_url = string.Format(Urls.Google_URL, access_token);
                    this.App().client.GenGet<Google>(request_url, (t) =>
                   {
                       var user= new Login {
                            user = new User
                            {
                                firstName = t.name,
                                email = t.email,
                                profile_thumnail = t.picture
                            }
                        };
                       var str = AppHelper.LoginToStr(user);
                       BaseClient.Pref.PutString("GPlusKey", str);
                       BaseClient.Pref.PutInt("LoginKey", (int)LoginType.GooglePlus);
                       StartActivity(typeof(CurrentSituationActivity));
                   }, () => {
                       System.Console.WriteLine("Failed to load Google user info");
                   }).ConfigureAwait(false);

                };
            };

            // The authentication UI starts only after Completed has a handler attached, so the
            // outcome is caught.
            var intent = auth.GetUI(this);
            StartActivity(intent);

        }
       
        /// <summary>
        /// Both fields are required. On success the raw response string is stored under UserDataKey
        /// with LoginKey Balance. The activity finishes after opening CurrentSituationActivity, so
        /// Back does not return here. A failure shows a toast.
        /// </summary>
        void loginUser()
        {
            var model = new
            {
                userName = TxtEmail.Text,
                password = TxtPassword.Text
            };

            if (string.IsNullOrEmpty(model.userName) || string.IsNullOrEmpty(model.password))
            {
                Helper.ShowAlert(this, "All fields are mandatory", "Balance Me");
                return;
            }

            AndHUD.Shared.Show(this, null, -1, MaskType.Black, null, null, true);
            this.App().client.Post<string>(Urls.Login, model, (t) =>
            {
                AndHUD.Shared.Dismiss();
                BaseClient.Pref.PutInt("LoginKey", (int)LoginType.Balance);
                BaseClient.Pref.PutString("UserDataKey", t);
                
                StartActivity(typeof(CurrentSituationActivity));
                Finish();

            }, () =>
            {
                AndHUD.Shared.Dismiss();
                Toast.MakeText(this, "Failure", ToastLength.Short).Show();
            }).ConfigureAwait(false);
        }
        async Task registerUser()
        {
            // confirmPassword is filled from the same password box, so the two always match.
            // firstName, lastName, password and email are all required.
            var model = new User
            {
                firstName = TxtFirstname.Text,
                lastName = TxtLastname.Text,
                password = TxtPassword.Text,
                confirmPassword = TxtPassword.Text,
                email = TxtEmail.Text,
            };

            if (string.IsNullOrEmpty(model.firstName) || string.IsNullOrEmpty(model.lastName) || string.IsNullOrEmpty(model.password) || string.IsNullOrEmpty(model.email))
            {
                Helper.ShowAlert(this, "All fields are mandatory", "Balance Me");
                return;
            }

            AndHUD.Shared.Show(this, null, -1, MaskType.Black, null, null, true);
            // Success stores the response and navigates exactly as loginUser does. Failure shows
            // the UnableCreateAccount alert.
            await this.App().client.Post<string>(Urls.Register, model, (t) =>
            {
                AndHUD.Shared.Dismiss();
                BaseClient.Pref.PutInt("LoginKey", (int)LoginType.Balance);
                BaseClient.Pref.PutString("UserDataKey", t);
                
                StartActivity(typeof(CurrentSituationActivity));
                Finish();

            }, () =>
            {
                AndHUD.Shared.Dismiss();
                Helper.ShowAlert(this, Strings.UnableCreateAccount, "Balance Me");
            }).ConfigureAwait(false);
        }

        #region Facebook Calls
       
        void UpdateUI()
        {

            // Requests the current user's id, name and email with this activity as the callback.
            // The request runs asynchronously and the answer arrives in OnCompleted.
            GraphRequest request = GraphRequest.NewMeRequest(Xamarin.Facebook.AccessToken.CurrentAccessToken, this);
            Bundle parameters = new Bundle();
            parameters.PutString("fields", "id,name,email");
            request.Parameters = parameters;
            request.ExecuteAsync();
        }

        public void OnCompleted(JSONObject json, GraphResponse response)
        {
            // The thumbnail address is built from the current access token's UserId. The profile
            // is serialized and stored under FBDataKey with LoginKey Facebook before
            // CurrentSituationActivity replaces this screen.
            var user = new Login
            {
                user = new User
                {
                    firstName = json.GetString("name"),
                    email = json.GetString("email"),
                    profile_thumnail = "https://graph.facebook.com/" + AccessToken.CurrentAccessToken.UserId + "/picture?type=square"
                }
            };
            var str = AppHelper.LoginToStr(user);
            BaseClient.Pref.PutString("FBDataKey",str);
            BaseClient.Pref.PutInt("LoginKey", (int)LoginType.Facebook);
            StartActivity(typeof(CurrentSituationActivity));
            Finish();
        }
        #endregion
    }
}
