/*
 * Backs the page that creates or edits a pregnancy: a due date, the number of babies expected (the
 * range rule is set to 1 and 2) and one AddBabyViewModel per baby. Initialize reads typed
 * navigation parameters and fills the form from stored stats or from defaults. Changing
 * NumberOfBabies or BabiesExpecting runs CheckSelectedBabies, which grows or shrinks Babies by
 * replacing the whole list and then relabels every entry. Save validates, sends the data to
 * PregnancyService and then either attaches orphaned kick sessions and runs a callback, or
 * navigates back and refreshes data. A passed-in kick session is then linked to the saved babies.
 * Page state changes are copied into every baby entry.
 */
using DRALETO.DTO;
using DRALETO.DTO.DatabaseDtos;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    public class EditPregnancyPageViewModel : DraletoPageViewModel, Prism.Navigation.IInitialize
    {
        private readonly PregnancyService _pregnancyService;
        private readonly KickSessionService _kickSessionService;
        private readonly IWatchAppService _watchAppService;
        private readonly TelemetryService _telemetryService;
        private readonly UserService _userService;

        public EditPregnancyPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            TranslationService translationService,
            KickSessionService kickSessionService,
            TelemetryService telemetryService,
            AuthService authService,
            PregnancyService pregnancyService,
            UserService userService,
            IWatchAppService watchAppService
            )
            : base(
                  navigationService,
                  dialogService,
                  authService,
                  translationService,
                  pregnancyService: pregnancyService)
        {
            _pregnancyService = pregnancyService;
            _telemetryService = telemetryService;
            _kickSessionService = kickSessionService;
            _userService = userService;
            _watchAppService = watchAppService;


            // Must run here, before Initialize, because Initialize writes DueDate.Value and
            // BabiesExpecting.Value; while it runs Babies is still null, so CheckSelectedBabies
            // only validates.
            AddValidations();
        }

        /// <summary>
        /// Typed wrapper over the navigation parameters; a non-null PregnancyStats puts the page in
        /// edit mode, otherwise a new pregnancy is created.
        /// </summary>
        public class Parameters : DraletoNavigationParameters<Parameters>
        {
            public Parameters() : base() { }

            public Parameters(INavigationParameters parameters) : base(parameters) { }

            public Guid PregnancyId { get; set; }
            public PregnancyStatsDto PregnancyStats { get; set; }
            public KickSessionDto KickSession { get; set; }
            public bool IsAddingOrpahnedSessions { get; set; }
            public Action SuccessAction { get; set; }
        }

        #region Properties

        /// <summary>
        /// Each assignment is copied into every baby entry so each row shows the same loading,
        /// saving or idle state as the page.
        /// </summary>
        public override LayoutState CurrentState
        {
            get => _currentState;
            set
            {
                SetProperty(ref _currentState, value);
                foreach (var baby in Babies)
                {
                    baby.CurrentState = value;
                }
            }
        }

        private string _title;
        public string Title { get => _title; set => SetProperty(ref _title, value); }

        private ValidatableObject<DateTime> _dueDate;
        public ValidatableObject<DateTime> DueDate
        {
            get => _dueDate;
            set => SetProperty(ref _dueDate, value);
        }

        private IList<AddBabyViewModel> _babies;
        /// <summary>
        /// AddBaby and RemoveBaby assign a new list rather than mutating this one, so SetProperty
        /// sees a new reference and raises the change. New entries start in Loading, so the loop
        /// copies the page's current state into each of them.
        /// </summary>
        public IList<AddBabyViewModel> Babies
        {
            get
            {
                return _babies;
            }
            set
            {
                SetProperty(ref _babies, value);
                foreach (var baby in Babies)
                {
                    baby.CurrentState = CurrentState;
                }
            }
        }

        private bool _canCancel;
        public bool CanCancel
        {
            get
            {
                return _canCancel;
            }
            set
            {
                SetProperty(ref _canCancel, value);
            }
        }

        private ValidatableObject<int> _babiesExpecting;
        /// <summary>
        /// Replacing the whole object (done once, in AddValidations) also resynchronises the baby
        /// list.
        /// </summary>
        public ValidatableObject<int> BabiesExpecting
        {
            get => _babiesExpecting;
            set
            {
                SetProperty(ref _babiesExpecting, value);
                CheckSelectedBabies();
            }
        }

        private int _numberOfBabies;
        /// <summary>
        /// Copies the count into BabiesExpecting and resizes the list; e.g. setting 2 while one
        /// entry exists makes CheckSelectedBabies call AddBaby once.
        /// </summary>
        public int NumberOfBabies
        {
            get => _numberOfBabies;
            set
            {
                SetProperty(ref _numberOfBabies, value);
                BabiesExpecting.Value = value;
                CheckSelectedBabies();
            }
        }

        private bool _isComplete;
        public bool IsComplete
        {
            get => _isComplete;
            set
            {
                SetProperty(ref _isComplete, value);
            }
        }

        #region Fields

        private Guid _pregnancyId;
        private PregnancyStatsDto _existing;
        private int _userId;

        private KickSessionDto _kickSession;

        private bool _isAddingOrphanedSessions;

        private Action _successAction;

        #endregion

        /// <summary>
        /// Each read of the property builds a new command around the method.
        /// </summary>
        public DelegateCommand SaveCommand => new DelegateCommand(Save);

        public DelegateCommand CancelCommand => new DelegateCommand(Cancel);

        #endregion

        #region Methods

        /// <summary>
        /// Edit mode copies the stored due date, babies and finished flag. Add mode uses today's
        /// date and a fresh pregnancy id, and takes the baby count from the kick session's
        /// BabyKicks, or 1 when there is no session.
        /// </summary>
        public async void Initialize(INavigationParameters navigationParameters)
        {
            var parameters = new Parameters(navigationParameters);

            _kickSession = parameters.KickSession;
            _isAddingOrphanedSessions = parameters.IsAddingOrpahnedSessions;
            _successAction = parameters.SuccessAction;

            CanCancel = navigationParameters.GetCanCancel();

            // Stored here for SavePregnancy.
            _userId = Application.Settings.Authentication.CurrentUserId;

            if (parameters.PregnancyStats != null)
            {
                Title = _translationService.Translate("EditPregnancy");

                _pregnancyId = parameters.PregnancyId;
                _existing = parameters.PregnancyStats;

                DueDate.Value = _existing.DueDateUtc;

                var babies = new List<AddBabyViewModel>();
                foreach (var baby in _existing.BabyStats)
                {                    
                    // babies.Count is the next zero-based index, so entries keep the order of the
                    // stored BabyStats.
                    babies.Add(new AddBabyViewModel(_translationService, babies.Count, baby.BabyName, baby.BabyId));
                }
                Babies = babies;

                // Babies already matches the stored count at this point, so the resize finds
                // nothing to add or remove and only refreshes the labels.
                NumberOfBabies = _existing.BabyStats.Count;
                BabiesExpecting.Value = NumberOfBabies;

                IsComplete = _existing.FinishedDateUtc != null;

            }
            else
            {
                Title = _translationService.Translate("AddPregnancy");

                DueDate.Value = DateTime.Today;
                _pregnancyId = Guid.NewGuid();
                // Starts empty; the NumberOfBabies assignment below triggers CheckSelectedBabies,
                // which adds blank entries, e.g. two for a kick session holding two BabyKicks.
                Babies = new List<AddBabyViewModel>();

                NumberOfBabies = _kickSession != null ? _kickSession.BabyKicks.Count : 1;
                BabiesExpecting.Value = NumberOfBabies;

            }

            CheckSelectedBabies();

            // Leaves the Loading state only after the form has been filled.
            CurrentState = LayoutState.None;
        }

        /// <summary>
        /// BabiesExpecting starts at 1; assigning it runs CheckSelectedBabies, but Babies is null
        /// at this point, so the list is untouched.
        /// </summary>
        private void AddValidations()
        {
            DueDate = new ValidatableObject<DateTime>();
            DueDate.AddValidation(new IsRequiredValidation<DateTime>(_translationService));

            BabiesExpecting = new ValidatableObject<int>();
            BabiesExpecting.AddValidation(new IsRequiredValidation<int>(_translationService));
            BabiesExpecting.AddValidation(new IntegerRangeValidation(1, 2, _translationService));
            BabiesExpecting.Value = 1;
        }

        /// <summary>
        /// The due date is checked only for a new pregnancy or an unfinished one. The loop
        /// validates every baby instead of stopping at the first failure, so each entry can show
        /// its own error.
        /// </summary>
        private bool ValidateForm()
        {
            bool valid = true;

            if(_existing?.FinishedDateUtc == null)
            {
                valid = DueDate.Validate();
            }

            var isBabiesExpectingValid = BabiesExpecting.Validate();

            var areBabiesValid = true;
            foreach (var baby in Babies)
            {
                var isBabyValid = baby.Validate();
                areBabiesValid &= isBabyValid;
            }
            
            return valid && isBabiesExpectingValid && areBabiesValid;
        }

        /// <summary>
        /// Works on a copy and reassigns it so the Babies setter fires. When editing, an entry
        /// added back at a stored position reuses that baby's name and id; e.g. with two stored
        /// babies, going to 1 and back to 2 restores the second baby.
        /// </summary>
        private void AddBaby()
        {
            var newBabies = Babies.Select(b => b).ToList();
            if(_existing?.BabyStats.Count > Babies.Count)
            {
                var existingBaby = _existing.BabyStats[Babies.Count];
                newBabies.Add(new AddBabyViewModel(_translationService, newBabies.Count, existingBaby.BabyName, existingBaby.BabyId));
            }
            else
            {
                newBabies.Add(new AddBabyViewModel(_translationService, newBabies.Count, null, null));
            }

            Babies = newBabies;
        }

        /// <summary>
        /// Counts above 2 only show a message and leave the list as it is. Otherwise the list is
        /// resized only when it exists and the count passes validation: entries are added or
        /// removed one at a time until the count matches, then every entry is relabelled with the
        /// new total.
        /// </summary>
        private void CheckSelectedBabies()
        {
            BabiesExpecting.Validate();

            if (BabiesExpecting.Value > 2)
            {
                ShowThreePlus();
            }
            else
            {
                if (Babies != null && BabiesExpecting.IsValid)
                {
                    if (Babies?.Count <= BabiesExpecting.Value)
                    {
                        while (Babies.Count < BabiesExpecting.Value)
                        {
                            AddBaby();
                        }
                    }
                    else if (Babies?.Count > BabiesExpecting.Value)
                    {
                        while (Babies.Count > BabiesExpecting.Value)
                        {
                            RemoveBaby();
                        }
                    }

                    if(Babies.Any())
                    {
                        foreach(var baby in Babies)
                        {
                            baby.SetLabels(Babies.Count);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the last entry and reassigns the copy so the setter raises the change.
        /// </summary>
        private void RemoveBaby()
        {
            var newBabies = Babies?.Select(b => b).ToList();
            newBabies?.Remove(newBabies.LastOrDefault());

            Babies = newBabies;
        }

        private void ShowThreePlus()
        {
            ShowMessage(_translationService.Translate("ErrorTitle"), _translationService.Translate("ThreePlusMessage"));
        }

        /// <summary>
        /// Navigates back only when the navigation parameters allowed cancelling.
        /// </summary>
        public async void Cancel()
        {
            if (CanCancel)
            {
                await _navigationService.GoBackAsync(null, false);
            }
        }

        /// <summary>
        /// Runs only on a valid form; the Saving state is pushed to every baby entry while the
        /// request is in flight.
        /// </summary>
        public async void Save()
        {
            if (ValidateForm())
            {
                CurrentState = LayoutState.Saving;

                var numberOfBabies = BabiesExpecting.Value;
                if (numberOfBabies > 2)
                {
                    ShowMessage(_translationService.Translate("JustSoYouKnow"), _translationService.Translate("ThreePlusMessage"));
                }

                // An entry without a name value is sent with a fallback name built from its
                // zero-based Index, e.g. "Baby 0".
                var babies = Babies.Select(b => new BabyDto
                {
                    Name = b.Name?.Value ?? $"Baby {b.Index}",
                    BabyIndex = b.Index
                })?.ToList() ?? new List<BabyDto>();

                // Stored ids are copied by position up to the shorter list; e.g. two stored babies
                // and one current entry give only the first entry an id.
                if (_existing != null)
                {
                    for (int i = 0; i < babies.Count && i < _existing.BabyStats?.Count(); i++)
                    {
                        babies[i].Id = _existing.BabyStats[i].BabyId;
                    }
                }

                var result = await _pregnancyService.SavePregnancy(_userId, _pregnancyId, DueDate.Value, numberOfBabies, babies);

                // Both a success flag and returned data are needed to take the success paths.
                if(result.WasSuccessful && result.Data != null)
                {
                    if (_isAddingOrphanedSessions)
                    {
                        // Orphaned sessions are the cached recent sessions with no PregnancyId.
                        var orphanedKickSessions = Application.Settings.KickData.RecentKickSessions
                                                                                .Where(kicksession => kicksession.PregnancyId == null)
                                                                                .ToList();
                        var pregnancy = result.Data;

                        if (pregnancy != null)
                        {
                            foreach (var kickSession in orphanedKickSessions)
                            {
                                // A session is attached only when its baby count equals the saved
                                // pregnancy's; e.g. a two-baby pregnancy takes only sessions with
                                // two BabyKicks.
                                if ((kickSession.BabyKicks?.Count ?? 0) == (pregnancy.BabyStats?.Count ?? 0))
                                {
                                    kickSession.UserId = Settings.CurrentUserId;
                                    kickSession.PregnancyId = pregnancy.PregnancyId;


                                    foreach (var baby in kickSession.BabyKicks)
                                    {
                                        // Kicks are matched to saved babies by index; a kick with
                                        // no match gets a new id and a name built from its index.
                                        var b = pregnancy.BabyStats.FirstOrDefault(s => s.Index == baby.BabyIndex);
                                        baby.BabyId = b?.BabyId ?? Guid.NewGuid();
                                        baby.BabyName = b?.BabyName ?? $"Baby {baby.BabyIndex}";
                                        baby.UserId = Settings.CurrentUserId;
                                    }
                                    await _kickSessionService.SaveKickSession(kickSession, true);
                                }
                            }
                            // The cached recent sessions become the filtered orphan list, whose
                            // matched entries now carry the new pregnancy id.
                            Application.Settings.KickData.RecentKickSessions = orphanedKickSessions;
                        }

                        // In this path the caller's callback replaces navigating back.
                        _successAction();
                    }
                    else
                    {
                        // Navigates back first, then reloads the user's recent data and pushes the
                        // kick session update to the watch app.
                        await _navigationService.GoBackAsync();
                        await _userService.GetRecentData();
                        _watchAppService.UpdateKickSession();
                    }
                }
                else
                {
                    // The form stays as entered, so the user can save again.
                    CurrentState = LayoutState.None;
                    ShowMessage(_translationService.Translate("ErrorTitle"), result.Message ?? _translationService.Translate("ErrorMessage"));
                }

                // Which path are we going down? New Session or Add orphaned sessions?
                if (_kickSession != null && result.Data != null)
                {
                    // This block sits after both branches above and checks only for a passed-in
                    // kick session and returned data; each baby kick takes the saved baby id whose
                    // Index matches its BabyIndex, and kicks with no match keep their values.
                    _kickSession.PregnancyId = result.Data.PregnancyId;
                    foreach (var baby in result.Data.BabyStats)
                    {
                        var ks = _kickSession.BabyKicks?.FirstOrDefault(b => b.BabyIndex == baby.Index);
                        if (ks != null)
                        {
                            ks.BabyId = baby.BabyId;
                            ks.UserId = Settings.Authentication.CurrentUserId;
                        }
                    }
                    await _kickSessionService.SaveKickSession(_kickSession, true);
                }
            }
        }

        #endregion
    }
}
