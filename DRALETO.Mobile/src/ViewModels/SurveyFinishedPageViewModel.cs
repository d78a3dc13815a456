/*
 * Shows the closing page of a survey. It picks an advice message and a list of resources from the
 * answers gathered on the question pages, saves those answers in the background, and on finish
 * either runs a caller-supplied action or returns to the landing page. InitializeAsync copies the
 * survey, answers, pregnancy id and success action out of the navigation parameters into fields
 * that SubmitResults and Finish later read, so it has to run before either of them. The severity
 * picked from the answers supplies the message and the first resources, and the template-wide
 * resources follow. When the survey came from the pregnancy-finished trigger, Finish also marks
 * the pregnancy finished before leaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.CommunityToolkit.UI.Views;
using DRALETO.DTO;
using DRALETO.DTO.Constants;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;

namespace DRALETO.Mobile.ViewModels
{
    public class SurveyFinishedPageViewModel : DraletoDialogPageViewModel, IInitializeAsync
    {
        private readonly SurveyTemplateService _surveyTemplateService;
        private readonly PregnancyService _pregnancyService;
        private readonly WebsiteService _websiteService;

        private string _message;
        private IList<ResourceViewModel> _resourceViewModels;
        /// <summary>
        /// True when neither the chosen severity nor the template supplied any resource.
        /// </summary>
        private bool _noResources;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public IList<ResourceViewModel> ResourceViewModels
        {
            get => _resourceViewModels;
            set => SetProperty(ref _resourceViewModels, value);
        }

        public bool NoResources
        {
            get => _noResources;
            set => SetProperty(ref _noResources, value);
        }

        /// <summary>
        /// Each read of this property builds a new command that calls Finish.
        /// </summary>
        public DelegateCommand FinishCommand => new DelegateCommand(Finish);
        
        /// <summary>
        /// These four fields are copied from the navigation parameters in InitializeAsync, and
        /// SubmitResults and Finish rely on them being set.
        /// </summary>
        private Guid _pregnancyId;
        private Action _successAction;
        private RequestedSurveyResponseDto _survey;
        private IList<SurveyResponseAnswerDto> _surveyResponseAnswers;

        public SurveyFinishedPageViewModel(
            INavigationService navigationService, 
            IDialogService dialogService, 
            TranslationService translationService, 
            AuthService authService,
            PregnancyService pregnancyService,
            DataSyncService dataSyncService,
            WebsiteService websiteService,
            SurveyTemplateService surveyTemplateService
            ) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _surveyTemplateService = surveyTemplateService;
            _pregnancyService = pregnancyService;
            _websiteService = websiteService;
        }

        public async Task InitializeAsync(INavigationParameters navigationParameters)
        {
            // Loading covers the severity lookup below and is cleared at the end of this method.
            CurrentState = LayoutState.Loading;
            
            var parameters = new SurveyFinishedPageViewModel.Parameters(navigationParameters);
            _survey = parameters.Survey;
            _surveyResponseAnswers = parameters.SurveyResponseAnswers;
            _pregnancyId = parameters.PregnancyId;
            _successAction = parameters.SuccessAction;
            
            // The options the user picked are every option of every question in the template whose
            // Id appears among the answers' option ids. For example, answers carrying option ids A
            // and C pick those two options, whatever questions they belong to.
            var triggeredOptions = _survey.SurveyTemplate.SurveyTemplateQuestions
                .SelectMany(x => x.SurveyTemplateQuestionOptions)
                .Where(x => _surveyResponseAnswers.Select(y => y.SurveyTemplateQuestionOptionId).Contains(x.Id))
                ;
            // The highest Severity among the chosen options picks the advice. Example: chosen
            // severities 1, 3 and 2 give 3; no chosen option gives 0.
            var maxSeverity = triggeredOptions.OrderByDescending(x => x.Severity).FirstOrDefault()?.Severity ?? 0;
            // Severities are sorted from the highest Level down, so severities.FirstOrDefault()
            // below means the greatest level.
            var severities = _survey.SurveyTemplate.SurveyTemplateSeverities.OrderByDescending(x => x.Level);
            // An exact match on the level is tried first.
            var severity = severities
                .FirstOrDefault(x => x.Level == maxSeverity);
            
            // For example, with template levels 0, 2 and 5, a maxSeverity of 3 finds no exact
            // match and takes 5. With levels 0 and 2, nothing is at or above 3, so it falls back
            // to 2, the greatest.
            if (severity == null)
            {
                // use the severity level closest greater than it, or whichever is greatest
                severity = severities
                    .Where(x => x.Level >= maxSeverity)
                    .OrderBy(x => x.Level)
                    .FirstOrDefault() ?? severities.FirstOrDefault();
            }
            
            Message = severity.Text;
            var resources = new List<ResourceDto>();
            // Resources of the chosen severity come first, then those attached to the whole
            // template. A null list on either side adds nothing, and a resource found in both
            // lists appears twice.
            resources.AddRange(severity.SurveyResources?.Select(x => x.Resource) ?? new List<ResourceDto>());
            resources.AddRange(_survey.SurveyTemplate.SurveyResources?.Select(x => x.Resource) ?? new List<ResourceDto>());
            var viewModels = new List<ResourceViewModel>();
            // ResourceViewModels is assigned only when there is at least one resource, so with
            // none it keeps its earlier value, which is null on a fresh view model.
            if (resources.Count > 0)
            {
                foreach (var resource in resources)
                {
                    var vm = new ResourceViewModel(_websiteService, resource);
                    viewModels.Add(vm);
                }

                ResourceViewModels = viewModels;
            }

            NoResources = viewModels.Count == 0;
            
            // Started without await, so the page leaves the loading state while the save may still
            // be running; a failed save is shown in a message.
            SubmitResults();
            CurrentState = LayoutState.None;
        }

        /// <summary>
        /// Hands the link to the website service unchanged.
        /// </summary>
        public void OpenLink(string link)
        {
            _websiteService.OpenLink(link);
        }

        /// <summary>
        /// Sends one response for this survey, tagged with the current user, pregnancy, culture and
        /// trigger, carrying the answers collected across the question pages and the current UTC
        /// time as its completion date. Only a failed result is surfaced, as a translated error
        /// message; success is silent.
        /// </summary>
        private async Task SubmitResults()
        {
            var result = await _surveyTemplateService.SaveSurveyResponses(new SyncSurveyResponseDto
            {
                SurveyResponses = new List<SurveyResponseDto>
                {
                    new SurveyResponseDto
                    {
                        SurveyTemplateId = _survey.SurveyTemplate.Id,
                        UserId = Settings.Authentication.CurrentUserId,
                        PregnancyId = _pregnancyId,
                        CultureCode = _survey.SurveyTemplate.CultureCode,
                        SurveyTemplateTriggerId = _survey.SurveyTemplateTriggerId,
                        DateCompleted = DateTime.UtcNow,
                        SurveyResponseAnswers = _surveyResponseAnswers
                    }
                }, 
                UserId = Settings.Authentication.CurrentUserId 
            });

            if (!result.WasSuccessful)
            {
                ShowMessage(_translationService.Translate("OhNo"), _translationService.Translate("ErrorMessage"));
            }
        }

        /// <summary>
        /// async void so it can be handed to DelegateCommand, which takes an Action. Awaiting
        /// FinishPregnancy keeps the pregnancy update ahead of the success action or the
        /// navigation.
        /// </summary>
        public async void Finish()
        {
            CurrentState = LayoutState.Loading;
            
            // complete the Pregnancy if this is the END PREGNANCY trigger
            var endTriggerId = _survey.SurveyTemplate.SurveyTemplateTriggers
                .FirstOrDefault(t => t.SurveyTriggerTypeId == SurveyTriggerTypes.PregnancyFinished)?.Id;
            // The pregnancy is finished only when this survey was raised by the template's
            // pregnancy-finished trigger, not by any other trigger of the same template.
            if (endTriggerId == _survey.SurveyTemplateTriggerId)
            {
                await _pregnancyService.FinishPregnancy(_pregnancyId);
            }
            
            // A caller-supplied action replaces the default return to the landing page. It is
            // passed along from the landing page through every question page.
            if (_successAction != null)
            {
                _successAction();
            }
            else
            {
                GoBackToLandingPage();
            }
        }

        /// <summary>
        /// Typed wrapper over the navigation parameters. The question page fills one and sends it
        /// with GetNavigationParameters, and InitializeAsync reads it back through the
        /// INavigationParameters constructor.
        /// </summary>
        public class Parameters : DraletoNavigationParameters<SurveyFinishedPageViewModel.Parameters>
        {
            public Parameters()
            {
            }

            public Parameters(INavigationParameters parameters) : base(parameters)
            {
            }

            public Guid PregnancyId { get; set; }
            public RequestedSurveyResponseDto Survey { get; set; }
            public IList<SurveyResponseAnswerDto> SurveyResponseAnswers { get; set; }
            public Action SuccessAction { get; set; }
        }
    }
}
