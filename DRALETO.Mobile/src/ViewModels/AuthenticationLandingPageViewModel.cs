/*
 * Offers the choice and passes on the parameters it was opened with to whichever page is picked.
 * Initialize reads them once through the nested Parameters class, and both commands reuse that
 * stored copy.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Lets the user choose between signing in and creating an account. Both pages receive the
    /// same parameters: the kick session waiting for sign-in and the actions to run afterwards.
    /// </summary>
    public class AuthenticationLandingPageViewModel : DraletoPageViewModel, IInitialize
    {
        private INavigationParameters _parameters;

        public bool IsLoggedIn => _authService.IsLoggedIn();

        /// <summary>
        /// Like SignUpCommand, a new command is built on every read of the property.
        /// </summary>
        public DelegateCommand LoginCommand => new DelegateCommand(async () => await _navigationService.NavigateAsync("SignInPage", _parameters));

        public DelegateCommand SignUpCommand => new DelegateCommand(async () => await _navigationService.NavigateAsync("CreateAccountPage", _parameters));

        public AuthenticationLandingPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }

        public void Initialize(INavigationParameters parameters)
        {
            // The parameters are read into Parameters and turned back into navigation parameters,
            // so both target pages get them in the form Parameters writes.
            _parameters = new Parameters(parameters).GetNavigationParameters();

            // Checked after the parameters are stored, so a signed-in user is sent back at once
            // without seeing the choice.
            if (IsLoggedIn)
            {
                GoBackToLandingPage();
            }
        }

        public class Parameters : DraletoNavigationParameters<Parameters>
        {
            public Parameters() { }

            public Parameters(INavigationParameters parameters) : base(parameters) { }

            public KickSessionDto KickSession { get; set; }
            public Action SuccessAction { get; set; }
            public Action<string> SocialAction { get; set; }
        }
    }
}
