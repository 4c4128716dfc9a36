using Xamarin.Auth;

namespace TelbeLor.Helpers
{
    /// <summary>
    /// The authenticator of the sign-in in progress, for the platform that returns to the app.
    /// </summary>
    public static class AuthenticationState
    {
        public static OAuth2Authenticator Authenticator;
    }
}
