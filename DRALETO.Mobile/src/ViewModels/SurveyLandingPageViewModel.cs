/*
 * Opens a survey by showing the template's title and text, then either starts the question
 * sequence or records a skipped survey. InitializeAsync copies the survey, pregnancy id and
 * success action out of the navigation parameters. Next and Cancel both read these, so they rely
 * on InitializeAsync having run. Next hands the survey, its first question and an empty answer
 * list to the question page. Cancel saves a response without answers and goes back to the landing
 * page.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.ViewModels
{
    public class SurveyLandingPageViewModel : DraletoDialogPageViewModel, IInitializeAsync
    {
        private readonly SurveyTemplateService _surveyTemplateService;
        
        private string _message;
        private string _title;
        private bool _skippable;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool Skippable
        {
            get => _skippable;
            set => SetProperty(ref _skippable, value);
        }

        /// <summary>
        /// Each read builds a new command bound to Next or Cancel.
        /// </summary>
        public DelegateCommand NextCommand => new DelegateCommand(Next);
        public DelegateCommand CancelCommand => new DelegateCommand(Cancel);

        /// <summary>
        /// Copied from the navigation parameters in InitializeAsync and passed on unchanged by Next
        /// and Cancel.
        /// </summary>
        private Guid _pregnancyId;
        private Action _successAction;
        private RequestedSurveyResponseDto _survey;
        
        public SurveyLandingPageViewModel(
            INavigationService navigationService, 
            IDialogService dialogService,
            TranslationService translationService,
            AuthService authService,
            SurveyTemplateService surveyTemplateService,
            PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _surveyTemplateService = surveyTemplateService;
        }

        public async Task InitializeAsync(INavigationParameters navigationParameters)
        {
            CurrentState = LayoutState.Loading;
            
            var parameters = new SurveyLandingPageViewModel.Parameters(navigationParameters);
            _survey = parameters.Survey;
            _pregnancyId = parameters.PregnancyId;
            _successAction = parameters.SuccessAction;

            // A missing template gives empty texts and leaves the survey skippable, because
            // Skippable falls back to true.
            Message = _survey.SurveyTemplate?.Text ?? "";
            Title = _survey.SurveyTemplate?.Title ?? "";
            Skippable = _survey.SurveyTemplate?.Skippable ?? true;

            CurrentState = LayoutState.None;
        }

        public void Next()
        {
            var questions = _survey.SurveyTemplate?.SurveyTemplateQuestions;
            // The question with Order 1 starts the survey; if no question has that order, the
            // first in the list is used. For example, a template whose questions have orders 2 and
            // 3 starts with whichever comes first in the list, not necessarily the one with order
            // 2.
            var question = questions.FirstOrDefault(stq => stq.Order == 1) ?? questions.FirstOrDefault();

            // A fresh answer list is created here. Each question page passes on a copy with its
            // own answer added, and the last copy reaches the closing page.
            var parameters = new SurveyQuestionPageViewModel.Parameters
            {
                Survey = _survey,
                SurveyQuestion = question,
                SurveyResponseAnswers = new List<SurveyResponseAnswerDto>(),
                PregnancyId = _pregnancyId,
                SuccessAction = _successAction
            };
            // The returned task is not awaited, so Next returns before the navigation completes.
            _navigationService.NavigateAsync("SurveyQuestionPage", 
                parameters.GetNavigationParameters());
        }
        
        /// <summary>
        /// Stores a response that has a completion time but no answers, then returns to the landing
        /// page. The save's result is not checked, so navigation happens whatever it returns, and
        /// the success action is never called on this path.
        /// </summary>
        public async void Cancel()
        {
            CurrentState = LayoutState.Loading;

            await _surveyTemplateService.SaveSurveyResponses(new SyncSurveyResponseDto
                {
                    SurveyResponses = new List<SurveyResponseDto>
                    {
                        new SurveyResponseDto()
                        {
                            SurveyTemplateId = _survey.SurveyTemplate.Id,
                            UserId = Settings.Authentication.CurrentUserId,
                            PregnancyId = _pregnancyId,
                            CultureCode = _survey.SurveyTemplate.CultureCode,
                            SurveyTemplateTriggerId = _survey.SurveyTemplateTriggerId,
                            DateCompleted = DateTime.UtcNow,
                            SurveyResponseAnswers = null
                        }
                    },
                    UserId = Settings.Authentication.CurrentUserId
                }
            );
            
            GoBackToLandingPage();
        }

        /// <summary>
        /// Filled by the caller that opens this page and read back in InitializeAsync through the
        /// INavigationParameters constructor.
        /// </summary>
        public class Parameters : DraletoNavigationParameters<SurveyLandingPageViewModel.Parameters>
        {
            public Parameters()
            {
            }

            public Parameters(INavigationParameters parameters) : base(parameters)
            {
            }

            public Guid PregnancyId { get; set; }
            public RequestedSurveyResponseDto Survey { get; set; }
            public Action SuccessAction { get; set; }
        }
    }
}
