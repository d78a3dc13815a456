/*
 * Loads the partner organisations when the page is shown, turns each into a row view model that
 * can open its website, and sets the layout state from the outcome. Rows are built fresh on every
 * visit, so an earlier list is replaced rather than merged.
 */
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// The partner organisations in the app language, loaded each time the page is shown.
    /// </summary>
    public class PartnerListPageViewModel : DraletoPageViewModel, INavigatedAware
    {
        private readonly PartnerService _partnerService;
        private readonly WebsiteService _websiteService;

        /// <summary>
        /// Null until the first load finishes; it stays null if that load fails.
        /// </summary>
        private IList<PartnerViewModel> _partners;
        public IList<PartnerViewModel> Partners
        {
            get { return _partners; }
            set { SetProperty(ref _partners, value); }
        }

        public PartnerListPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, PartnerService partnerService, WebsiteService websiteService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _partnerService = partnerService;
            _websiteService = websiteService;
        }

        /// <summary>
        /// The service throws when the call fails, which gives the Error state.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Each row shares the same WebsiteService, and the list is materialised so the
                // next two lines read a fixed collection.
                Partners = (await _partnerService.GetPartners()).Select(p => new PartnerViewModel(_websiteService, p)).ToList();
                Partners.SetFirstAndLastElements();
                // None shows the list; an empty result from the server gives Empty rather than
                // Error.
                CurrentState = Partners.Any() ? LayoutState.None : LayoutState.Empty;
            }
            catch (Exception)
            {
                // Any exception from the load or the row building lands here, and Partners keeps
                // whatever value it had before.
                CurrentState = LayoutState.Error;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
    }
}
