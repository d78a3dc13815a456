/*
 * Shows the terms of use; accepting them is recorded through VersionTrackingService and then
 * returns to the landing page, while two commands open the privacy policy and the terms on the
 * website.
 */
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Terms of use. The accept buttons show only while the terms have not been accepted.
    /// </summary>
    public class EulaPageViewModel : DraletoPageViewModel
    {
        private readonly VersionTrackingService _versionTrackingService;
        private readonly WebsiteService _websiteService;

        /// <summary>
        /// Read from the service every time it is asked for, and never cached, so it reflects the
        /// stored acceptance.
        /// </summary>
        public bool ShouldAccept => _versionTrackingService.NeedsToShowEula();

        /// <summary>
        /// Each read of a command property builds a new DelegateCommand around the same method.
        /// </summary>
        public DelegateCommand PrivacyPolicyCommand => new DelegateCommand(_websiteService.OpenPrivacyPolicy);

        public DelegateCommand TermsCommand => new DelegateCommand(_websiteService.OpenTerms);

        public DelegateCommand AcceptCommand => new DelegateCommand(Accept);

        public EulaPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, VersionTrackingService versionTrackingService, WebsiteService websiteService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _versionTrackingService = versionTrackingService;
            _websiteService = websiteService;
        }

        private void Accept()
        {
            // Acceptance is stored before leaving, so it is already recorded when the landing page
            // is reached.
            _versionTrackingService.AcceptEula();

            GoBackToLandingPage();
        }
    }
}
