/*
 * Declares a Google sign-in client. Interactive and silent logins return a response that wraps the
 * user, while the login, logout and error events report outcomes to subscribers. The token and
 * user properties expose the current session.
 */
using System;
using System.Threading.Tasks;

namespace DRALETO.Services.GoogleAuth
{

    /// <summary>
    /// The outcome of a sign-in action.
    /// </summary>
    public enum GoogleActionStatus
    {
        Canceled,
        Unauthorized,
        Completed,
        Error
    }

    /// <summary>
    /// Separates sign-in failure causes, from cancelation to keychain and network errors.
    /// </summary>
    public enum GoogleClientErrorType
    {
        SignInUnknownError,
        SignInKeychainError,
        NoSignInHandlersInstalledError,
        SignInHasNoAuthInKeychainError,
        SignInCanceledError,
        SignInDefaultError,
        SignInApiNotConnectedError,
        SignInInvalidAccountError,
        SignInNetworkError,
        SignInInternalError,
        SignInRequiredError,
        SignInFailedError,
    }

    public interface IGoogleClientManager
    {
        event EventHandler<GoogleClientResultEventArgs<GoogleUser>> OnLogin;
        event EventHandler OnLogout;
        event EventHandler<GoogleClientErrorEventArgs> OnError;


        Task<GoogleResponse<GoogleUser>> LoginAsync();
        Task<GoogleResponse<GoogleUser>> SilentLoginAsync();

        void Logout();

        string IdToken { get; }
        string AccessToken { get; }
        GoogleUser CurrentUser { get; }
        bool IsLoggedIn { get; }
    }
}
