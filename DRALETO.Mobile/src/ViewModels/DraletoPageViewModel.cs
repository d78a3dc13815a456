/*
 * Base view model for pages. It holds the injected services, exposes two LayoutState properties
 * that both start as Loading, and offers helpers that open the prompt, message and image dialogs
 * or navigate back to the landing page. Sign-in starts in ShowAuthenticationDialog, which opens
 * the authentication landing page with success and social-login callbacks; SocialLogin passes the
 * provider to the auth service, with LoginFailed(string) as its failure callback. When called,
 * LoginSuccess saves any pending kick session and starts a pregnancy fetch. It then either opens
 * the contact-info page or shows the success message, whose closing runs the finished action.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Config;
using DRALETO.Mobile.Services;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DRALETO.Mobile.ViewModels
{
    public class DraletoPageViewModel : BindableBase
    {
        protected readonly INavigationService _navigationService;
        protected readonly IDialogService _dialogService;
        protected readonly TranslationService _translationService;
        protected readonly PregnancyService _pregnancyService;
        protected readonly AuthService _authService;
        /// <summary>
        /// Optional and null unless a subclass passes it; LoginSuccess uses it only when given a
        /// kick session.
        /// </summary>
        protected readonly KickSessionService _kickSessionService;

        /// <summary>
        /// Both states start as Loading, so a page shows its loading layout until something sets
        /// None.
        /// </summary>
        protected LayoutState _currentState = LayoutState.Loading;
        private LayoutState _currentCustomState = LayoutState.Loading;

        public DraletoPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, KickSessionService kickSessionService = null)
        {
            _kickSessionService = kickSessionService;
            _navigationService = navigationService;
            _translationService = translationService;
            _dialogService = dialogService;
            _authService = authService;
            _pregnancyService = pregnancyService;

            // Every instance subscribes, so each TriggerLoading raised by the auth service puts
            // this page into Loading, or out of it when IsLoading is false.
            _authService.TriggerLoading += (s, e) =>
            {
                CurrentState = e.IsLoading ? LayoutState.Loading : LayoutState.None;
            };
        }

        public virtual LayoutState CurrentState
        {
            get { return _currentState; }
            set { SetProperty(ref _currentState, value); }
        }

        public LayoutState CurrentCustomState
        {
            get { return _currentCustomState; }
            set { SetProperty(ref _currentCustomState, value); }
        }

        /// <summary>
        /// All four texts are translation keys; the negative action is optional.
        /// </summary>
        protected void ShowLoginPrompt(Action successAction, Action negativeAction = null)
        {
            ShowPrompt(_translationService.Translate("WantUsToHelp"),
                        _translationService.Translate("SignInMessage"),
                        _translationService.Translate("LetsDoIt"),
                        _translationService.Translate("MaybeLater"),
                        successAction,
                        negativeAction);
        }

        /// <summary>
        /// Queued on the main thread, so it can be called from any thread and returns before
        /// navigation happens.
        /// </summary>
        protected void GoBackToLandingPage(INavigationParameters parameters = null)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/LandingPage", parameters);
            });
        }

        protected async void ShowAuthenticationDialog(KickSessionDto kickSession = null, Action finished = null)
        {
            // Regardless of whether the user signs in w/ email or social
			// The end result will be the same. I did this in case there were 
			// any associated actions later beyond just simply going back to the
			// previous page
			finished = finished == null ? new Action(() =>
			{
				GoBackToLandingPage();
			}) : finished;

            // Lets the landing page start a provider sign-in that ends with the same finished
            // action as the email path.
            Action<string> socialAction = async (provider) =>
            {
                await SocialLogin(provider, finished);
            };

            // Load the page
            var parameters = new AuthenticationLandingPageViewModel.Parameters()
            {
                KickSession = kickSession,
                SuccessAction = finished,
                SocialAction = socialAction
            };

            // The absolute URI resets the stack to the authentication landing page, carrying the
            // callbacks as navigation parameters.
            await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/AuthenticationLandingPage", parameters.GetNavigationParameters());
        }

        protected async Task SocialLogin(string provider, Action finished)
        {
            // Failures come back through LoginFailed(string), which shows the translated error
            // title and returns the layout to None.
            await _authService.SocialAuthentication(provider, finished, LoginFailed);
        }

        private void LoginFailed(string message)
        {
            ShowMessage(_translationService.Translate("ErrorTitle"), message);

            CurrentState = LayoutState.None;
        }

        public async Task LoginSuccess(KickSessionDto kickSession = null, Action finishedAction = null, string email = null)
        {
            // When no user is logged in, the only effect is resetting CurrentState to None.
            if (_authService.IsLoggedIn())
            {
				if (kickSession != null)
				{
					// The kick session is tagged with the signed-in user before it is saved.
					kickSession.UserId = Settings.Authentication.CurrentUserId;
					await _kickSessionService.SaveKickSession(kickSession, true);
				}

				// Trigger a fetch of the active pregnancies
				_pregnancyService.FetchActivePregnancies();

				// Users without contact info go to the non-modal contact-info page first;
				// LoginComplete runs from that page's success action instead of here.
				if (!await _authService.HasContactInfo())
				{
					ShowContactInfoPrompt(false, finishedAction, email);
				}
				else
				{
					CurrentState = LayoutState.None;

					LoginComplete(finishedAction);
				}
			}
            else
            {
                CurrentState = LayoutState.None;

                LoginFailed();
            }
        }

        /// <summary>
        /// If modal is true, ContactInfoPage is pushed modally. Otherwise it is pushed inside a new
        /// DraletoNavigationPage without modal navigation.
        /// </summary>
        protected async void ShowContactInfoPrompt(bool modal, Action finishedAction = null, string email = null)
        {
            var parameters = new NavigationParameters();
            // The success action registered here runs LoginComplete, so the success message and
            // finishedAction follow the contact-info step.
            NavParams.AddSuccessAction(parameters, () => LoginComplete(finishedAction));
            parameters.Add("IsSigningIn", true);
            parameters.Add("Email", email);

            // Cleared before navigating, so the loading layout is not left showing behind the
            // contact-info page.
            CurrentState = LayoutState.None;

            if (modal)
            {
                await _navigationService.NavigateAsync("ContactInfoPage", parameters, true);
            }
            else
            {
                await _navigationService.NavigateAsync("DraletoNavigationPage/ContactInfoPage", parameters, false);
            }
        }

        private void LoginFailed()
        {
        }

        /// <summary>
        /// A null button text makes the message dialog fall back to its translated "OK";
        /// finishedAction runs after the dialog closes.
        /// </summary>
        private void LoginComplete(Action finishedAction)
        {
            ShowMessage(_translationService.Translate("Success"), _translationService.Translate("SuccessfulLoginMessage"), null, finishedAction);
        }

        /// <summary>
        /// Title and message use literal keys, while button texts and actions use
        /// PromptDialogPageViewModel's constants; both cancel flags default to false.
        /// </summary>
        protected void ShowPrompt(string title, string message, string positiveButtonText, string negativeButtonText, Action positiveAction, Action negativeAction = null, bool canCancel = false, bool hasAdditionalCancel = false)
        {
            DialogParameters parameters = new DialogParameters
            {
                { "Title", title },
                { "Message", message },
                { PromptDialogPageViewModel.Parameters.PositiveText, positiveButtonText },
                { PromptDialogPageViewModel.Parameters.NegativeText, negativeButtonText },
                { PromptDialogPageViewModel.Parameters.PositiveAction, positiveAction },
                { PromptDialogPageViewModel.Parameters.NegativeAction, negativeAction },
                { "CanCancel", canCancel },
                { "HasAdditionalCancel", hasAdditionalCancel }
            };

            _dialogService.ShowDialog("PromptDialogPage", parameters);
        }

        /// <summary>
        /// ButtonText and FinishedAction are added even when null; MessageDialogPageViewModel turns
        /// blank text into a translated "OK" and runs nothing for a null action.
        /// </summary>
        protected void ShowMessage(string title, string message, string buttonText = null, Action finishedAtion = null)
        {
            DialogParameters parameters = new DialogParameters
            {
                    { "Title", title },
                    { "Message", message }
            };

            parameters.Add("ButtonText", buttonText);

            parameters.Add("FinishedAction", finishedAtion);

            _dialogService.ShowDialog("MessageDialogPage", parameters);
        }

        protected void ShowImage(string imageSource)
        {
            DialogParameters parameters = new DialogParameters
            {
                { "ImageSource", imageSource }
            };

            _dialogService.ShowDialog("ImageDialogPage", parameters);
        }

        protected void ShowDialog(string page, IDialogParameters parameters = null)
        {
            _dialogService.ShowDialog(page, parameters);
        }
    }
}
