/*
 * Shows one survey question as a single-choice list and moves on to the question that the chosen
 * option names, or to the closing page when it names none. InitializeAsync builds one option view
 * model per template option, ordered by Order, and hooks each one's events. Selecting an option
 * deselects the others, and any change recomputes CanContinue, which enables NextCommand. Next
 * appends this question's answer to a copy of the answers it received and passes them, with the
 * survey, pregnancy id and success action, to the next page.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.ViewModels
{
    public class SurveyQuestionPageViewModel : DraletoDialogPageViewModel, IInitializeAsync
    {
        private string _questionText;
        private IList<SurveyQuestionOptionViewModel> _options;
        private bool _canContinue;

        public string QuestionText
        {
            get => _questionText;
            set => SetProperty(ref _questionText, value);
        }

        public IList<SurveyQuestionOptionViewModel> Options
        {
            get => _options;
            set => SetProperty(ref _options, value);
        }

        public bool CanContinue
        {
            get => _canContinue;
            set => SetProperty(ref _canContinue, value);
        }

        /// <summary>
        /// ObservesCanExecute re-queries CanExecute whenever CanContinue raises its change
        /// notification.
        /// </summary>
        public DelegateCommand NextCommand => new DelegateCommand(Next).ObservesCanExecute(() => CanContinue);

        private Guid _pregnancyId;
        private Action _successAction;
        private RequestedSurveyResponseDto _survey;
        private SurveyTemplateQuestionDto _surveyTemplateQuestion;
        private IList<SurveyResponseAnswerDto> _surveyResponseAnswers;

        public SurveyQuestionPageViewModel(
            INavigationService navigationService, 
            IDialogService dialogService, 
            TranslationService translationService, 
            AuthService authService,
            PregnancyService pregnancyService
            ) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }

        public async Task InitializeAsync(INavigationParameters navigationParameters)
        { 
            var parameters = new SurveyQuestionPageViewModel.Parameters(navigationParameters);
            _survey = parameters.Survey;
            _surveyTemplateQuestion = parameters.SurveyQuestion;
            _surveyResponseAnswers = parameters.SurveyResponseAnswers;
            _pregnancyId = parameters.PregnancyId;
            _successAction = parameters.SuccessAction;

            QuestionText = _surveyTemplateQuestion.Text;
            var options = new List<SurveyQuestionOptionViewModel>();
            
            foreach (var option in _surveyTemplateQuestion.SurveyTemplateQuestionOptions
                .OrderBy(x => x.Order))
            {
                var vm = new SurveyQuestionOptionViewModel(option);
                // foreach gives each iteration its own vm variable, so each handler passes its own
                // option.
                vm.OptionSelectedEvent += (s, e) => OptionSelected(vm);
                vm.UserTextUpdatedEvent += (s, e) => UpdateCanContinue();
                options.Add(vm);
            }

            Options = options;
        }
        
        public void OptionSelected(SurveyQuestionOptionViewModel vm)
        {
            // Only a newly selected option clears the others. Setting the others to false fires
            // their own events, which re-enter here with IsSelected false and only recompute
            // CanContinue.
            if (vm.IsSelected)
            {
                // de-select all other options
                foreach (var option in Options.Where(o => o.Index != vm.Index))
                {
                    option.IsSelected = false;
                }
            }
            
            UpdateCanContinue();
        }

        private void UpdateCanContinue()
        {
            // An option qualifies when it is selected and either takes no text or has at least one
            // character of text. For example, a selected text option with a null or empty entry
            // keeps Next disabled, and typing one letter enables it.
            CanContinue = Options
                .Any(x => x.IsSelected && (!x.AllowUserText || (x.AllowUserText && x.UserEnteredText?.Length > 0)));
        }

        public void Next()
        {
            // save this response
            var selected = Options.FirstOrDefault(o => o.IsSelected);
            
            // Each page hands on its own copy, so going back forgets what the later pages added.
            var answers = new List<SurveyResponseAnswerDto>(_surveyResponseAnswers);
            // NextCommand runs Next only while CanContinue holds, which requires a selected
            // option. UserText is stored only for options that take text.
            answers.Add(
                new SurveyResponseAnswerDto
                {
                    SurveyTemplateQuestionId = _surveyTemplateQuestion.Id,
                    SurveyTemplateQuestionOptionId = selected.Id,
                    UserText = selected.AllowUserText ? selected.UserEnteredText : null
                }
            );

            // The same object serves both the next question page and the closing page;
            // SurveyQuestion is filled only for the former.
            var parameters = new SurveyQuestionPageViewModel.Parameters()
            {
                Survey = _survey,
                SurveyResponseAnswers = answers,
                PregnancyId = _pregnancyId, 
                SuccessAction = _successAction
            };
            
            // if there is a next question
            if (selected.NextQuestionId.HasValue)
            {
                // The next question is looked up by Id anywhere in the template, so the path
                // through the survey follows the options' links, not Order.
                var nextQuestion = _survey.SurveyTemplate.SurveyTemplateQuestions
                    .FirstOrDefault(x => x.Id == selected.NextQuestionId);

                parameters.SurveyQuestion = nextQuestion;

                _navigationService.NavigateAsync("SurveyQuestionPage", 
                    parameters.GetNavigationParameters());
            }
            else
            {
                // otherwise navigate to thank you
                _navigationService.NavigateAsync("SurveyFinishedPage", 
                    parameters.GetNavigationParameters());
            }
        }

        /// <summary>
        /// Filled by the landing page or the previous question page and read back in
        /// InitializeAsync through the INavigationParameters constructor.
        /// </summary>
        public class Parameters : DraletoNavigationParameters<SurveyQuestionPageViewModel.Parameters>
        {
            public Parameters()
            {
            }

            public Parameters(INavigationParameters parameters) : base(parameters)
            {
            }

            public Guid PregnancyId { get; set; }
            public RequestedSurveyResponseDto Survey { get; set; }
            public SurveyTemplateQuestionDto SurveyQuestion { get; set; }
            public IList<SurveyResponseAnswerDto> SurveyResponseAnswers { get; set; }
            public Action SuccessAction { get; set; }
        }
    }
}
