/*
 * Shows one recorded kick session passed in through navigation. It displays a translated session
 * number, the local date and time, the notes, and a tag list with one BabyKicksBreakdownViewModel
 * per baby. Each baby's selection event is wired back here to update SelectedBabyIndex. Deleting
 * first asks for confirmation, then deletes through KickSessionService and goes back with a
 * parameter marking the deletion. The nested Parameters type carries the session and its number
 * between pages.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRALETO.Mobile.ViewModels
{
    public class KickSessionBreakdownPageViewModel : DraletoPageViewModel, INavigationAware
    {
        private readonly KickSessionService _kickSessionService;
        private string _sessionNumber;
        private string _date;
        private string _time;
        private bool _isMultiples;
        public IList<ITagItem> _babies;
        public ITagItem _selectedBaby;
        private int _selectedBabyIndex;
        private string _notes;
        private KickSessionDto _kickSession;

        public string SessionNumber
        {
            get { return _sessionNumber; }
            set { SetProperty(ref _sessionNumber, value); }
        }
        public string Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); }
        }
        public string Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value); }
        }
        public bool IsMultiples
        {
            get { return _isMultiples; }
            set { SetProperty(ref _isMultiples, value); }
        }
        public IList<ITagItem> Babies
        {
            get { return _babies; }
            set { SetProperty(ref _babies, value); }
        }
        public ITagItem SelectedBaby
        {
            get { return _selectedBaby; }
            set { SetProperty(ref _selectedBaby, value); }
        }
        public int SelectedBabyIndex
        {
            get { return _selectedBabyIndex; }
            set { SetProperty(ref _selectedBabyIndex, value); }
        }
        public string Notes
        {
            get { return _notes; }
            set { SetProperty(ref _notes, value); }
        }
        public DelegateCommand DeleteSessionCommand => new DelegateCommand(DeleteSession);

        public KickSessionBreakdownPageViewModel(INavigationService navigationService,
                                                 IDialogService dialogService,
                                                 AuthService authService,
                                                 TranslationService translationService,
                                                 KickSessionService kickSessionService,
                                                 PregnancyService pregnancyService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _kickSessionService = kickSessionService;
        }

        public void OnNavigatedTo(INavigationParameters navigationParameters)
        {
            // Wraps the raw navigation parameters in the typed Parameters class to read
            // KickSession and SessionNumber.
            var args = new Parameters(navigationParameters);
            _kickSession = args.KickSession;
            if (_kickSession != null)
            {
                // The translated text is used as a composite format string, with the session
                // number as argument {0}.
                SessionNumber = string.Format(_translationService.Translate("SessionNumber"), args.SessionNumber);
                // Time and date are both shown in device-local time, converted from the stored
                // session time.
                Time = _kickSession.SessionTime.ToLocalTime().ToShortTimeString();
                Date = _kickSession.SessionTime.ToLocalTime().ToShortDateString();

                var babies = new List<ITagItem>();
                foreach (var babyKicks in _kickSession.BabyKicks)
                {
                    var babyKicksBreakdownVM = new BabyKicksBreakdownViewModel(_translationService, babyKicks, _kickSession.PregnancyId);
                    // Each handler captures the view model created in its own iteration, so a tap
                    // reports the baby that raised it.
                    babyKicksBreakdownVM.SelectTagEvent += (s, e) =>
                    {
                        BabySelected(babyKicksBreakdownVM);
                    };
                    babies.Add(babyKicksBreakdownVM);
                }
                Babies = babies;
                // The first baby starts selected at index 0. Later selections set the index from a
                // baby's stored Index. These agree with list position only when stored indexes run
                // 0, 1, 2 in list order.
                SelectedBaby = Babies.FirstOrDefault();
                SelectedBabyIndex = 0;
                // The multiples layout is shown only when the session has more than one baby.
                IsMultiples = Babies.Count > 1;
                Notes = _kickSession.Notes;
            }

            // The layout leaves its loading state even when no session was passed, which leaves
            // the fields empty.
            CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.None;
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        private void BabySelected(BabyKicksBreakdownViewModel vm)
        {
            SelectedBabyIndex = vm.Index;
        }

        private void DeleteSession()
        {
            // Only shows the prompt. The delete happens in ConfirmDeleteSession, which is passed
            // as the confirm callback.
            ShowPrompt(_translationService.Translate("ConfirmDelete"),
                _translationService.Translate("DeleteSessionMessage"),
                _translationService.Translate("Delete"),
                _translationService.Translate("Cancel"),
                ConfirmDeleteSession);
        }

        private async void ConfirmDeleteSession()
        {
            var parameters = new NavigationParameters();
            // The deletion marker is added before deleting, so the previous page receives it with
            // the back navigation.
            NavParams.AddDeletedKickSession(parameters);

            await _kickSessionService.DeleteKickSession(_kickSession);
            // Navigation waits for the delete call to finish first.
            await _navigationService.GoBackAsync(parameters);
        }

        /// <summary>
        /// The constructor that takes raw parameters hands them to the generic base, keyed by this
        /// type, for reading KickSession and SessionNumber.
        /// </summary>
        public class Parameters : DraletoNavigationParameters<KickSessionBreakdownPageViewModel.Parameters>
        {
            public Parameters() { }
            public Parameters(INavigationParameters parameters) : base(parameters) { }

            public KickSessionDto KickSession { get; set; }
            public int SessionNumber { get; set; }
        }
    }
}
