/*
 * Signs a user in by email and password, by creating an account, or through a social provider, and
 * keeps the resulting session in Settings.Authentication. Social sign-in picks an
 * ISocialAuthenticator by provider name. Google on Android and Facebook finish through their
 * service events, Apple through AppleSignInAuthenticator, and the rest through a
 * WebRedirectAuthenticator shown in an OAuthLoginPresenter. Every successful social path reaches
 * FinishAuth, which trades the provider's user id and tokens for a server login. Each successful
 * login then runs LoginSuccessful, which stores the token, loads recent data, applies the research
 * opt-in to telemetry and updates the watch.
 */
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Services.GoogleAuth;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Api.Authenticators;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Database.Repositories;
using DRALETO.Mobile.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Data;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Auth.Presenters;
using Xamarin.Essentials;
using Xamarin.Forms;
using Settings = DRALETO.Mobile.Application.Settings;

namespace DRALETO.Mobile.Services
{
    public class AuthService
    {
        /// <summary>
        /// Tells listeners whether the loading overlay should show. It carries true once the OAuth
        /// presenter is up and false when authentication completes or fails.
        /// </summary>
        public class AuthServiceEventArgs : EventArgs
        {
            public AuthServiceEventArgs(bool isLoading)
            {
                IsLoading = isLoading;
            }

            public bool IsLoading { get; set; }
        }

        /// <summary>
        /// Raised with IsLoading true from the main thread after the OAuth presenter opens. It is
        /// raised with false from FinishAuth and OnAuthFailure.
        /// </summary>
        public event EventHandler<AuthServiceEventArgs> TriggerLoading;
        private readonly INavigationService _navigationService;
        private readonly TranslationService _translationService;
        private readonly IDialogService _dialogService;
        private readonly TelemetryService _telemetryService;
        private readonly CultureInfoService _cultureInfoService;
        private readonly PreferencesService _preferencesService;
        private readonly DataSyncService _dataSyncService;
        private readonly UserService _userService;
        private readonly IWatchAppService _watchAppService;
        private readonly UserApiCalls _userApiCalls;
        private readonly AuthApiCalls _authApiCalls;
        private readonly IGoogleAuthenticationService _googleAuthentication;
        private readonly IFacebookAuthenticationService _facebookAuthentication;
        private readonly UserProfileRepository _userRepo;
        /// <summary>
        /// These are the handlers attached during the last Google sign-in on Android, kept so the
        /// next attempt can detach them before attaching its own.
        /// </summary>
        private EventHandler<GoogleClientResultEventArgs<GoogleUser>> _onGoogleLogin;
        private EventHandler _onGoogleError;

        public AuthService(INavigationService navigationService,
            IDialogService dialogService,
            IWatchAppService watchAppService,
            IGoogleAuthenticationService googleAuthentication,
            IFacebookAuthenticationService facebookAuthentication,
            TranslationService translationService,
            TelemetryService telemetryService,
            PreferencesService preferencesService,
            CultureInfoService cultureInfoService,
            DataSyncService dataSyncService,
            UserApiCalls userApiCalls,
            AuthApiCalls authApiCalls,
            UserProfileRepository userRepo,
            UserService userService)
        {
            _navigationService = navigationService;
            _watchAppService = watchAppService;
            _dialogService = dialogService;
            _translationService = translationService;
            _telemetryService = telemetryService;
            _preferencesService = preferencesService;
            _cultureInfoService = cultureInfoService;
            _dataSyncService = dataSyncService;
            _userService = userService;
            _userApiCalls = userApiCalls;
            _authApiCalls = authApiCalls;
            _googleAuthentication = googleAuthentication;
            _facebookAuthentication = facebookAuthentication;
            _userRepo = userRepo;
        }

        /// <summary>
        /// When offline, this fails at once with the translated NotConnected text and never calls
        /// the server. On success it runs LoginSuccessful before returning the user id, and a
        /// server failure's message is passed through unchanged.
        /// </summary>
        public async Task<MobileAppResult<int>> AuthenticateWithEmailAndPassword(string email, string password)
        {
            if (!CrossConnectivity.Current.IsConnected)
                return MobileAppResult<int>.Fail(_translationService.Translate("NotConnected"));

            // Both sync start times are stamped here, and LoginSuccessful stamps the matching end
            // times.
            DevOptionsService.Token_SyncStartTimeUtc = DateTime.UtcNow;
            DevOptionsService.Sync_SyncStartTimeUtc = DateTime.UtcNow;

            var response = await _authApiCalls.LoginEmailAccount(email, password);

            if (response.WasSuccessful)
            {
                await LoginSuccessful(response.Data);
                return MobileAppResult<int>.Success(response.Data.UserId);
            }

            return MobileAppResult<int>.Fail(response.Message);
        }

        /// <summary>
        /// On success this signs in with the returned session just as an email login does, but the
        /// sync start times are not stamped on this path.
        /// </summary>
        public async Task<MobileAppResult<int>> CreateAccount(string username, string password, string confirmPassword)
        {
            if (!CrossConnectivity.Current.IsConnected)
                return MobileAppResult<int>.Fail(_translationService.Translate("NotConnected"));

            var response = await _authApiCalls.CreateEmailAccount(username, password);

            if (response.WasSuccessful)
            {
                await LoginSuccessful(response.Data);
                return MobileAppResult<int>.Success(response.Data.UserId);
            }

            return MobileAppResult<int>.Fail(response.Message);
        }

        /// <summary>
        /// This returns once the UI work is queued, not when the page is shown. After a 200 ms wait
        /// it opens the presenter on the main thread, then raises TriggerLoading with true after
        /// another 200 ms.
        /// </summary>
        private async Task ShowOAuthPresenter(WebRedirectAuthenticator authenticator)
        {
            await Task.Delay(200);

            Device.BeginInvokeOnMainThread(async () =>
            {
                var presenter = new OAuthLoginPresenter();
                presenter.Login(authenticator);

                await Task.Delay(200);

                TriggerLoading?.Invoke(this, new AuthServiceEventArgs(true));
            });
        }

        /// <summary>
        /// The returned result only reports whether sign-in got started, or for Apple whether the
        /// native prompt succeeded. The server login finishes later and reports through success or
        /// failed. Provider names must match exactly, for example "Google", and any other string
        /// gets the CouldNotLoadAuthenticator failure.
        /// </summary>
        public async Task<ActionResult> SocialAuthentication(string provider, Action success, Action<string> failed)
        {
            if (!CrossConnectivity.Current.IsConnected)
                return ActionResult.Fail(_translationService.Translate("NotConnected"));

            ISocialAuthenticator authenticator = null;
            switch (provider)
            {
                case "Facebook":
                    authenticator = new FacebookAuthenticator(_facebookAuthentication, _telemetryService);
                    break;
                case "Twitter":
                    authenticator = new TwitterAuthenticator(_telemetryService);
                    break;
                case "Microsoft":
                    authenticator = new MicrosoftAuthenticator(_telemetryService);
                    break;
                case "Google":
                    authenticator = new GoogleAuthenticator(_googleAuthentication, _telemetryService);
                    break;
                case "Apple":
                    authenticator = new AppleAuthenticator(_telemetryService);
                    break;
            }

            if (authenticator == null)
                return ActionResult.Fail(_translationService.Translate("CouldNotLoadAuthenticator"));

            //Android Specific and Asynchronous
            if (provider == "Google" && DeviceInfo.Platform == DevicePlatform.Android)
            {
                // On Android, Google completes through these service events. FinishAuth then
                // receives null args, so the authenticator must get its tokens without them.
                // Only this attempt's handlers stay subscribed, so each sign-in completes once.
                _googleAuthentication.OnLogin -= _onGoogleLogin;
                _googleAuthentication.OnError -= _onGoogleError;
                _googleAuthentication.OnLogin += _onGoogleLogin = (s, e) =>
                {
                    OnGoogleAuthCompleted(e, authenticator, success, failed);
                };

                _googleAuthentication.OnError += _onGoogleError = (s, e) =>
                {
                    OnAuthFailure(failed);
                };

                // Returns Success as soon as Authenticate returns, while the login outcome comes
                // through the handlers attached above.
                await _googleAuthentication.Authenticate();

                return ActionResult.Success(string.Empty);
            }
            else if (provider == "Facebook")
            {
                // Completion passes null args through OnFacebookAuthCompleted, so the Facebook
                // authenticator must find its tokens without them.
                _facebookAuthentication.SetOnLogin((s, e) =>
                {
                    OnFacebookAuthCompleted(null, authenticator, success, failed);
                });

                _facebookAuthentication.SetOnError((s, e) =>
                {
                    OnAuthFailure(failed);
                });

                await _facebookAuthentication.Authenticate();

                return ActionResult.Success(string.Empty);
            }
            else if (provider == "Apple")
            {
                try
                {
                    // The native Apple result is wrapped in an Account keyed by its user_id
                    // property, so FinishAuth reads it like any other completed authenticator.
                    // FinishAuth is not awaited, so Success is returned before the server login
                    // ends.
                    var result = await AppleSignInAuthenticator.AuthenticateAsync();
                    FinishAuth(new AuthenticatorCompletedEventArgs(new Account(result.Properties["user_id"], result.Properties)), authenticator, success, failed);
                }
                catch (Exception ex)
                {
                    // Any exception from the Apple prompt or wrapping returns Fail with an empty
                    // message and does not call failed.
                    return ActionResult.Fail(string.Empty);
                }

                return ActionResult.Success(string.Empty);
            }

            //All Other Auth Methods that share an implementation
            AuthenticationState.Authenticator = authenticator.GetAuthenticator();
            AuthenticationState.Authenticator.Completed += (s, e) =>
            {
                OnAuthCompleted(e, authenticator, success, failed);
            };

            AuthenticationState.Authenticator.Error += (s, e) =>
            {
                OnAuthFailure(failed);
            };

            //Display the presenter
            await ShowOAuthPresenter(AuthenticationState.Authenticator);

            return ActionResult.Success(string.Empty);
        }

        /// <summary>
        /// A token whose expiration equals the current UTC time already counts as expired.
        /// </summary>
        public bool TokenExpired()
            => Settings.Authentication.TokenExpirationDate <= DateTime.UtcNow;

        /// <summary>
        /// Logs the completion to the console, then finishes with null args.
        /// </summary>
        private void OnFacebookAuthCompleted(EventArgs e, ISocialAuthenticator authenticator, Action authenticated, Action<string> failed)
        {
            System.Console.WriteLine($"Facebook Finished");
            FinishFacebookAuth(authenticator, authenticated, failed);
        }

        private void FinishFacebookAuth(ISocialAuthenticator authenticator, Action authenticated, Action<string> failed)
        {
            FinishAuth(null, authenticator, authenticated, failed);
        }

        /// <summary>
        /// Like FinishFacebookAuth, this hands FinishAuth null args.
        /// </summary>
        private void FinishGoogleAuth(ISocialAuthenticator authenticator, Action authenticated, Action<string> failed)
        {
            FinishAuth(null, authenticator, authenticated, failed);
        }

        /// <summary>
        /// Only an authenticated result goes on to the server login; anything else is reported as
        /// a failure.
        /// </summary>
        private void OnAuthCompleted(AuthenticatorCompletedEventArgs e, ISocialAuthenticator authenticator, Action authenticated, Action<string> failed)
        {
            if (e.IsAuthenticated)
            {
                FinishAuth(e, authenticator, authenticated, failed);
            }
            else
            {
                OnAuthFailure(failed);
            }
        }

        /// <summary>
        /// The Google result args are ignored, because FinishAuth receives null and the
        /// authenticator must get its tokens by itself.
        /// </summary>
        private void OnGoogleAuthCompleted(GoogleClientResultEventArgs<GoogleUser> e, ISocialAuthenticator authenticator, Action authenticated, Action<string> failed)
        {
            FinishAuth(null, authenticator, authenticated, failed);
        }

        /// <summary>
        /// The provider's page is closed, so the loading overlay raised for it goes too.
        /// </summary>
        private void OnAuthFailure(Action<string> failed)
        {
            TriggerLoading?.Invoke(this, new AuthServiceEventArgs(false));
            failed?.Invoke(_translationService.Translate("CouldNotAuthenticate"));
        }

        /// <summary>
        /// This is async void and is called from event handlers, so exceptions are caught here. An
        /// exception is logged and reported through failed.
        /// </summary>
        private async void FinishAuth(AuthenticatorCompletedEventArgs args, ISocialAuthenticator authenticator, Action authenticated, Action<string> failed)
        {
            try
            {
                //We have logged in, so disable the loading overlay for the auth presenter
                TriggerLoading?.Invoke(this, new AuthServiceEventArgs(false));
                // The access token is read before the user id because GetUserId takes it as input.
                var accessToken = authenticator.GetAccessToken(args);
                var accessTokenSecret = authenticator.GetAccessTokenSecret(args);
                var providerUserId = await authenticator.GetUserId(args, accessToken);

                // A null or empty provider user id fails without calling the server.
                if (!string.IsNullOrEmpty(providerUserId))
                {
                    var result = await _authApiCalls.LoginOAuthAccount(authenticator.ProviderName, providerUserId, accessToken,
                       accessTokenSecret);
                    if (result.WasSuccessful)
                    {
                        // authenticated is passed on and runs only after LoginSuccessful has
                        // stored the session.
                        await LoginSuccessful(result.Data, authenticated);
                    }
                    else
                    {
                        failed?.Invoke(_translationService.Translate("CouldNotAuthenticate"));
                    }
                }
                else
                {
                    failed?.Invoke(_translationService.Translate("CouldNotAuthenticate"));
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                failed?.Invoke(_translationService.Translate("CouldNotAuthenticate"));
            }
        }

        /// <summary>
        /// authenticated runs last, after the token JSON, expiration and user id are stored, recent
        /// data is loaded, tracking is set and the watch is updated.
        /// </summary>
        private async Task LoginSuccessful(LoginSuccessDto data, Action authenticated = null)
        {
            //Token
            Settings.Authentication.Token = JsonConvert.SerializeObject(data.UserToken);
            // TokenExpired compares the current UTC time against this stored value.
            Settings.Authentication.TokenExpirationDate = data.UserToken.ExpirationDate;
            Settings.Authentication.CurrentUserId = data.UserId;

            await _userService.GetRecentData();

            // The research choice kept with the account, once made, turns analytics on this phone
            // on or off.
            var researchOptIn = (await _userApiCalls.GetDemographics()).Data?.UserSettings?.ResearchOptIn;
            // A null value, whether from missing demographics, missing settings or no choice yet,
            // leaves tracking as it was.
            if (researchOptIn == true)
            {
                _telemetryService.EnableTrackiing();
            }
            else if (researchOptIn == false)
            {
                _telemetryService.DisableTracking();
            }

            //UpdateWatch
            _watchAppService.UpdateKickSession();

            // These end times pair with the start times set in AuthenticateWithEmailAndPassword.
            DevOptionsService.Token_SyncEndTimeUtc = DateTime.UtcNow;
            DevOptionsService.Sync_SyncEndTimeUtc = DateTime.UtcNow;

            authenticated?.Invoke();
        }

        /// <summary>
        /// On success, the new expiration and token JSON replace the stored ones, the session is
        /// marked as refreshed and TokenSyncRecheckCount goes back to 0. A failure is reported to
        /// telemetry as a DataException but is not thrown, and the caller gets the failed result
        /// either way.
        /// </summary>
        public async Task<MobileAppResult<UserTokenDto>> RefreshToken()
        {
            var result = await _userApiCalls.RefreshToken();
            if (result.WasSuccessful)
            {
                Settings.Authentication.TokenExpirationDate = result.Data.ExpirationDate;
                Settings.Authentication.Token = JsonConvert.SerializeObject(result.Data);
                Settings.Authentication.HasRefreshedTokenThisSession = true;
                Settings.Authentication.TokenSyncRecheckCount = 0;
            }
            else
            {
                var exception = new DataException($"Token was not refreshed: {result.Message}");
                _telemetryService.ReportHandledException(exception);
            }
            return result;
        }

        /// <summary>
        /// An exception from the call is reported to telemetry and turned into a Fail with the
        /// CouldNotSend text. A failed result from the server is returned as is.
        /// </summary>
        public async Task<MobileAppResult> ForgotPassword(string email)
        {
            try
            {
                return await _authApiCalls.ForgotPassword(email);
            }
            catch (Exception ex)
            {
                _telemetryService.ReportHandledException(ex);
                return MobileAppResult.Fail(_translationService.Translate("CouldNotSend"));
            }
        }

        /// <summary>
        /// Both int.MinValue, the signed-out value that SignOut writes, and 0 mean no user and give
        /// null. If reading the setting throws, null is returned too.
        /// </summary>
        public int? GetCurrentUserId()
        {
            try
            {
                var userExists = Settings.Authentication.CurrentUserId != int.MinValue && Settings.Authentication.CurrentUserId != 0;
                return userExists ? Settings.Authentication.CurrentUserId : (int?)null;
            }
            catch
            {
                return null;
            }
        }

        public void SetCurrentUserId(int userId)
        {
            Settings.Authentication.CurrentUserId = userId;
        }

        /// <summary>
        /// Only int.MinValue counts as signed out here, so a stored 0 reads as logged in even
        /// though GetCurrentUserId returns null for it.
        /// </summary>
        public bool IsLoggedIn()
        {
            return Settings.Authentication.CurrentUserId != int.MinValue;
        }

        /// <summary>
        /// Returns false only for a logged-in user whose demographics include contact information
        /// that reports itself empty. A signed-out user, null data or null contact information all
        /// give true.
        /// </summary>
        public async Task<bool> HasContactInfo()
        {
            if (IsLoggedIn())
            {
                var demographics = await _userApiCalls.GetDemographics();

                if (demographics.Data?.ContactInformation?.IsEmpty() ?? false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// This is async void, so callers cannot await it and navigation finishes after it returns.
        /// The Google and Facebook SDK sessions are signed out on Android only.
        /// </summary>
        public async void SignOut()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                _googleAuthentication.SignOut();
                _facebookAuthentication.SignOut();
            }

            // The user id, token and cached kick data are all cleared before navigating.
            Settings.Authentication.CurrentUserId = int.MinValue;
            Settings.Authentication.Token = string.Empty;
            Settings.KickData.ActivePregnancies = null;
            Settings.KickData.RecentKickSessions = null;

            // The absolute URI replaces the navigation stack with the landing page.
            await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/LandingPage");
        }

        /// <summary>
        /// Marks the user as signed out but keeps the token and kick data, and neither signs out of
        /// the providers nor navigates.
        /// </summary>
        public void SoftSignOut()
        {
            Settings.Authentication.CurrentUserId = int.MinValue;
        }
    }
}
