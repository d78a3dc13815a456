/*
 * Keeps one authenticator in a static field shared by all code.
 */
using Xamarin.Auth;

namespace DRALETO.Mobile.Application
{
    public class AuthenticationState
    {
        public static WebRedirectAuthenticator Authenticator;
    }
}
