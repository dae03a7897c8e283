/*
 * Holds constants for OAuth sign-in with Facebook and Google: app or client ids, requested scopes,
 * authorization endpoints and the redirect addresses that end each flow.
 */
namespace ApiLayer
{
    public static class AuthDetails
    {
        //FB
        public const string FB_ID = "YOUR_FACEBOOK_APP_ID";
        /// <summary>
        /// Scopes are joined with '+', which reads as a space once the value is URL-decoded.
        /// </summary>
        public const string FBPermissions = "email+public_profile";

        public const string FBAuthorizeUrl = "https://m.facebook.com/dialog/oauth/";
        public const string FBRedirectUrl = "http://www.facebook.com/connect/login_success.html";

        //GooglePlus
        public const string GPlus_ClientId = "YOUR_GOOGLE_CLIENT_ID";
        public const string GPlusPermission = "https://www.googleapis.com/auth/userinfo.email";

        public const string GPlusAuthorizeUrl = "https://accounts.google.com/o/oauth2/auth";
        public const string GPlusRedirectUrl = "https://auth.example/__/auth/handler";
    }
}
