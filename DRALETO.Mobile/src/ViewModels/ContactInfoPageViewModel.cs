/*
 * Drives a contact and demographics form made of validated fields plus a dynamic list of
 * onboarding questions. InitializeAsync reads the navigation parameters and loads the ethnicity
 * and race lists. Outside the sign-in flow it then fills the form from the stored demographics;
 * during sign-in it builds blank questions. The Ethnicity and Race setters mirror the picker
 * choices into validatable wrappers, which ValidateForm checks together with every question.
 * Submit saves through UserService and then either runs the success action and returns to the
 * landing page, or goes back one page.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    public class ContactInfoPageViewModel : DraletoPageViewModel, IInitializeAsync, INavigationAware
    {
        #region Member Variables
        private readonly UserService _userService;
        private readonly OnboardingQuestionService _onboardingQuestionService;
        private readonly EthnicityService _ethnicityService;
        private readonly RaceService _raceService;

        /// <summary>
        /// The four validatable wrappers are created by AddValidations in the constructor. They are
        /// therefore non-null before any setter or loader writes their Value.
        /// </summary>
        private ValidatableObject<string> _firstName;
        private ValidatableObject<string> _email;
        private ValidatableObject<EthnicityDto> _selectedEthnicity;
        private ValidatableObject<RaceDto> _selectedRace;
        private IList<EthnicityDto> _ethnicities;
        private IList<RaceDto> _races;
        private bool _emailOptIn;
        /// <summary>
        /// Holds the raw picker selection; SelectedEthnicity holds the same value for validation.
        /// </summary>
        private EthnicityDto _ethnicity;
        private RaceDto _race;
        private ValidatableObject<string> _postalCode;
        private bool _emailCommunication;
        private ObservableCollection<BaseOnboardingQuestionViewModel> _onboardingQuestions;
        /// <summary>
        /// Chooses between loading stored details and building blank questions. After a save, it
        /// also chooses between the landing page and going back.
        /// </summary>
        private bool _isSigningIn;
        private int _userId;
        /// <summary>
        /// Runs only after a successful save during sign-in, and only before navigation.
        /// </summary>
        private Action _successAction;
        #endregion Member Variables

        #region Constructors

        public ContactInfoPageViewModel(INavigationService navigationService,
                                        IDialogService dialogService,
                                        UserService userService,
                                        AuthService authService,
                                        TranslationService translationService,
                                        EthnicityService ethnicityService,
                                        RaceService raceService,
                                        OnboardingQuestionService onboardingQuestionService,
                                        PregnancyService pregnancyService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _userService = userService;
            _ethnicityService = ethnicityService;
            _raceService = raceService;
            _onboardingQuestionService = onboardingQuestionService;
            // Must run here, before InitializeAsync and before the Ethnicity or Race setters,
            // because those dereference the wrappers.
            AddValidations();
        }
        #endregion Constructors

        #region Properties
        public override LayoutState CurrentState
        {
            get => base.CurrentState;
            set
            {
                // Writes the base field directly, then pushes the same state to each question so
                // they show loading, error or saving in step. Questions created later receive a
                // state only at the next assignment.
                SetProperty(ref _currentState, value);
                if (OnboardingQuestions != null)
                {
                    foreach (var onboardingQuestion in OnboardingQuestions)
                    {
                        onboardingQuestion.CurrentState = value;
                    }
                }
            }
        }

        public ValidatableObject<string> FirstName
        {
            get { return _firstName; }
            set { SetProperty(ref _firstName, value); }
        }

        public ValidatableObject<string> Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        public ValidatableObject<EthnicityDto> SelectedEthnicity
        {
            get { return _selectedEthnicity; }
            set { SetProperty(ref _selectedEthnicity, value); }
        }

        public ValidatableObject<RaceDto> SelectedRace
        {
            get { return _selectedRace; }
            set { SetProperty(ref _selectedRace, value); }
        }

        public IList<EthnicityDto> Ethnicities
        {
            get { return _ethnicities; }
            set { SetProperty(ref _ethnicities, value); }
        }

        public IList<RaceDto> Races
        {
            get { return _races; }
            set { SetProperty(ref _races, value); }
        }

        public bool EmailOptIn
        {
            get { return _emailOptIn; }
            set { SetProperty(ref _emailOptIn, value); }
        }

        public EthnicityDto Ethnicity
        {
            get { return _ethnicity; }
            set
            {
                SetProperty(ref _ethnicity, value);
                // Keeps the validated wrapper in sync with the picker. Assigning null leaves the
                // required rule failing.
                SelectedEthnicity.Value = value;
            }
        }

        public RaceDto Race
        {
            get { return _race; }
            set
            {
                SetProperty(ref _race, value);
                // Same mirroring as Ethnicity. The race wrapper is what ValidateForm and Submit
                // read.
                SelectedRace.Value = value;
            }
        }

        public ValidatableObject<string> PostalCode
        {
            get { return _postalCode; }
            set { SetProperty(ref _postalCode, value); }
        }

        public bool EmailCommunication
        {
            get { return _emailCommunication; }
            set { SetProperty(ref _emailCommunication, value); }
        }

        public ObservableCollection<BaseOnboardingQuestionViewModel> OnboardingQuestions
        {
            get { return _onboardingQuestions; }
            set { SetProperty(ref _onboardingQuestions, value); }
        }

        public DelegateCommand SubmitCommand => new DelegateCommand(Submit);

        /// <summary>
        /// Queries the auth service on each read rather than caching the result.
        /// </summary>
        public bool IsLoggedIn => _authService.IsLoggedIn();
        #endregion Properties

        #region Methods

        public async Task InitializeAsync(INavigationParameters parameters)
        {
            _successAction = NavParams.GetSuccessAction(parameters);
            _isSigningIn = NavParams.GetIsSigningIn(parameters);
            // Prefills the email from the navigation parameters. LoadUserInformation overwrites it
            // when stored contact information exists.
            Email.Value = NavParams.GetEmail(parameters);
            // Defaults to opted in. Outside sign-in, the stored setting replaces this default once
            // it loads.
            EmailCommunication = true;
            try
            {
                // Both lists must be loaded before LoadUserInformation, since its ethnicity and
                // race lookups search them.
                Ethnicities = await _ethnicityService.GetEthnicities();
                Races = await _raceService.GetRaces();

                if (!_isSigningIn)
                {
                    await LoadUserInformation();
                }
                else
                {
                    await LoadDefaultInformation();
                }

                // Reached only when every load succeeds. Any exception lands in the catch and
                // shows the error state.
                CurrentState = LayoutState.None;
            }
            catch
            {
                CurrentState = LayoutState.Error;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
        /// <summary>
        /// Outside the sign-in flow this reloads the stored details on every arrival, so unsaved
        /// field edits are replaced. It relies on _isSigningIn having been set by InitializeAsync,
        /// whose state stands in the sign-in flow.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                if (!_isSigningIn)
                {
                    await LoadUserInformation();
                    CurrentState = LayoutState.None;
                }
            }
            catch
            {
                CurrentState = LayoutState.Error;
            }
        }

        private async Task LoadDefaultInformation()
        {
            // Passing null responses makes every question start empty.
            var onboardingQuestionDtos = await _onboardingQuestionService.GetOnboardingQuestions();
            await LoadOnboardingQuestions(onboardingQuestionDtos, null);
        }

        /// <summary>
        /// Builds a fresh collection and assigns it once, so bindings see a single change. Each
        /// question is paired with the first response carrying its id. Question types other than
        /// free text and multiple choice produce no view model.
        /// </summary>
        private async Task LoadOnboardingQuestions(IList<OnboardingQuestionDto> onboardingQuestionsDtos, IList<OnboardingQuestionResponseDto> onboardingQuestionResponses)
        {
            var questions = new ObservableCollection<BaseOnboardingQuestionViewModel>();
            foreach (var question in onboardingQuestionsDtos)
            {
                // The null-conditional call yields a null response when there is no response list
                // at all.
                var response = onboardingQuestionResponses?.FirstOrDefault(r => r.OnboardingQuestionId == question.Id);
                switch (question.OnboardingQuestionTypeId)
                {
                    case (int)OnboardingQuestionType.FreeText:
                        questions.Add(new FreeTextOnboardingQuestionViewModel(question, response, _translationService));
                        break;
                    case (int)OnboardingQuestionType.MultipleChoice:
                        questions.Add(new MultipleChoiceOnboardingQuestionViewModel(question, response, _translationService));
                        break;
                }
            }
            OnboardingQuestions = questions;
        }

        /// <summary>
        /// Missing contact information falls back to the blank question set. A null result or an
        /// error sets the error state and is passed on, so the callers keep that state.
        /// </summary>
        private async Task LoadUserInformation()
        {
            try
            {
                var demographics = await _userService.GetDemographicsPost();
                if (demographics != null)
                {
                    // Without contact information, only the blank questions load, and other fields
                    // keep their current values, such as the email from navigation.
                    if (demographics.ContactInformation == null)
                    {
                        await LoadDefaultInformation();
                        return;
                    }

                    _userId = demographics.UserId;
                    FirstName.Value = demographics.ContactInformation.FirstName;
                    Email.Value = demographics.ContactInformation.Email;
                    // Ethnicity is matched by name and race by DisplayOrder, mirroring how Submit
                    // saves them. No match gives null, which leaves the field failing validation
                    // until a choice is made.
                    Ethnicity = Ethnicities.FirstOrDefault(e => e.Name == demographics.ContactInformation.Ethnicity);
                    Race = Races.FirstOrDefault(e => e.DisplayOrder == demographics.ContactInformation.Race);
                    PostalCode.Value = demographics.ContactInformation.PostalCode;
                    EmailCommunication = demographics.UserSettings.EmailOptIn;
                    await LoadOnboardingQuestions(demographics.OnboardingQuestions, demographics.OnboardingQuestionResponses);
                }
                else
                {
                    // This is caught by the local catch below, which sets the error state before
                    // passing it on.
                    throw new InvalidOperationException("The user's details could not be loaded.");
                }
            }catch(Exception)
            {
                CurrentState = LayoutState.Error;
                // Rethrowing lets the callers' catch blocks run, so InitializeAsync and
                // OnNavigatedTo never reach the None state after a failure.
                throw;
            }
        }

        private void AddValidations()
        {
            FirstName = new ValidatableObject<string>("FirstName");
            FirstName.AddValidation(new IsRequiredValidation<string>(_translationService));

            SelectedEthnicity = new ValidatableObject<EthnicityDto>("SelectedEthnicity");
            SelectedEthnicity.AddValidation(new IsRequiredValidation<EthnicityDto>(_translationService));
            SelectedRace = new ValidatableObject<RaceDto>("SelectedRace");
            SelectedRace.AddValidation(new IsRequiredValidation<RaceDto>(_translationService));
            Email = new ValidatableObject<string>("Email");
            Email.AddValidation(new IsRequiredValidation<string>(_translationService));
            // Email carries two rules: it must be present and it must be in email format.
            Email.AddValidation(new EmailValidation(_translationService));
            PostalCode = new ValidatableObject<string>("PostalCode");
            PostalCode.AddValidation(new IsRequiredValidation<string>(_translationService));
        }

        /// <summary>
        /// Each Validate call runs before the results are combined, instead of short-circuiting
        /// with &amp;&amp;. This way every invalid field shows its message at once; for example, a
        /// blank first name and a malformed email are both flagged.
        /// </summary>
        private bool ValidateForm()
        {
            var isValidFirstName = FirstName.Validate();
            var isValidEmail = Email.Validate();
            var isValidEthnicity = SelectedEthnicity.Validate();
            var isValidRace = SelectedRace.Validate();
            var isValidPostalCode = PostalCode.Validate();
            var isValidOnboarding = true;
            foreach (var onboardingQuestion in OnboardingQuestions)
            {
                var isValid = onboardingQuestion.Validate();
                // Using &= keeps validating the remaining questions after one fails.
                isValidOnboarding &= isValid;
            }

            return isValidFirstName && isValidEmail && isValidPostalCode && isValidEthnicity
                && isValidRace && isValidOnboarding;
        }

        private async void Submit()
        {
            if (ValidateForm())
            {
                CurrentState = LayoutState.Saving;

                // Collected only after validation passes, one response per question in display
                // order.
                var onboardingQuestionResponses = OnboardingQuestions.Select(q => q.GetResponseDto()).ToList();
                // Saves under the authenticated user id from settings. Race is sent as its
                // DisplayOrder, or 0 when that is null, and ethnicity as its name.
                var response = await _userService.SaveContactInfo(Settings.Authentication.CurrentUserId,
                    FirstName.Value, Email.Value,
                    PostalCode.Value, SelectedEthnicity.Value.Name,
                    SelectedRace.Value.DisplayOrder.GetValueOrDefault(), EmailCommunication, onboardingQuestionResponses);

                if (response.WasSuccessful)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    if (_isSigningIn && _successAction != null)
                    {
                        _successAction?.Invoke();
                    }
                    if (_isSigningIn)
                    {
                        GoBackToLandingPage();
                    }
                    else
                    {
                        await _navigationService.GoBackAsync(parameters);
                    }
                    // Set only after navigation completes.
                    CurrentState = LayoutState.Success;
                }
                else
                {
                    // Returns to the editable state so the user can retry, then shows the
                    // translated error message.
                    CurrentState = LayoutState.None;
                    ShowMessage(_translationService.Translate("OhNo"),
                        _translationService.Translate("ErrorMessage"));
                }
            }
        }
        #endregion Methods
    }
}
