/*
 * Fetches the FAQ list from the public API each time the page is navigated to and maps it into
 * question rows. The fetch result sets the page's layout state to error, empty or normal content.
 */
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Services;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// The questions and answers from the web API in the app language, loaded each time the page
    /// is shown.
    /// </summary>
    public class FaqPageViewModel : DraletoPageViewModel, INavigatedAware
    {
        private readonly PublicApiCalls _publicApiCalls;

        private IList<FaqQuestionViewModel> _questions;
        public IList<FaqQuestionViewModel> Questions
        {
            get { return _questions; }
            set { SetProperty(ref _questions, value); }
        }

        public FaqPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, PublicApiCalls publicApiCalls)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _publicApiCalls = publicApiCalls;
        }

        /// <summary>
        /// Async void because Prism's OnNavigatedTo returns void. It runs on every arrival, so the
        /// questions are fetched again on each visit.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            var result = await _publicApiCalls.GetFaqs();
            // On failure only the state changes, and any questions from an earlier visit stay in
            // Questions behind the error layout.
            if (!result.WasSuccessful)
            {
                CurrentState = LayoutState.Error;
                return;
            }

            // Only the question and answer text are copied; OrderNumber stays 0, so rows keep the
            // order the API returned.
            Questions = result.Data.Select(q => new FaqQuestionViewModel { QuestionText = q.QuestionText, AnswerText = q.AnswerText }).ToList();
            // A successful call with no questions shows the Empty layout; None shows the normal
            // content.
            CurrentState = Questions.Any() ? LayoutState.None : LayoutState.Empty;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
    }
}
