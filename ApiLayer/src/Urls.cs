/*
 * Collects the backend base address, account endpoints relative to it, and the Google userinfo
 * address.
 */
namespace ApiLayer
{
    public static class Urls
    {
        public const string BaseUrl = "https://backend.example/";
        
        public const string Login = "api/Account/login";
		public const string Register = "api/Account/Register";
		public const string Forgot_Password = "api/Account/ForgotPassword";

        /// <summary>
        /// The {0} placeholder takes an access token through composite formatting.
        /// </summary>
        public const string Google_URL = "https://www.googleapis.com/oauth2/v1/userinfo?access_token={0}";
	}
}
