/*
 * Shows the paged list of recorded kick sessions for one pregnancy and routes from it to counting
 * and to a single session's breakdown. On arrival it settles which pregnancy to show: from the
 * navigation parameters, from the single active pregnancy in settings, or from a selection dialog.
 * It then loads sessions. Each load asks the session service for the next page, using the number
 * of rows already held as the offset, and appends the results as row view models whose open event
 * is wired back to this page. A deleted-session flag on return empties the list so loading starts
 * over.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Models;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    public class KickSessionListPageViewModel : DraletoPageViewModel, INavigationAware
    {
        private string _pregnancyName;
        private ObservableCollection<KickSessionViewModel> _kickSessions;
        private Guid _pregnancyId;
        private bool _loaded;

        private int _totalSessions;

        public string PregnancyName
        {
            get => _pregnancyName;
            set => SetProperty(ref _pregnancyName, value);
        }

        public ObservableCollection<KickSessionViewModel> KickSessions
        {
            get => _kickSessions;
            set => SetProperty(ref _kickSessions, value);
        }

        public DelegateCommand StartCountingCommand => new DelegateCommand(StartCounting);

        public DelegateCommand LoadSessionsCommand => new DelegateCommand(LoadSessions);

        public KickSessionListPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            AuthService authService,
            TranslationService translationService,
            KickSessionService kickSessionService,
            PregnancyService pregnancyService) : base(
            navigationService,
            dialogService,
            authService,
            translationService,
            pregnancyService,
            kickSessionService)
        {
            _kickSessions = new ObservableCollection<KickSessionViewModel>();
        }

        public async void OnNavigatedTo(INavigationParameters navigationParameters)
        {
            var args = new Parameters(navigationParameters);
            // An id chosen earlier wins over the incoming parameter, so coming back from a child
            // page keeps showing the same pregnancy.
            _pregnancyId = _pregnancyId == Guid.Empty ? args.PregnancyId : _pregnancyId;
            // Back from deleting a session, the list is loaded again from the first page.
            if (NavParams.GetDeletedKickSession(navigationParameters))
            {
                KickSessions.Clear();
            }
            // With no id from either source, one active pregnancy is taken directly and several
            // trigger the selection dialog. With none, the id stays empty and sessions are still
            // requested.
            if (_pregnancyId == Guid.Empty)
            {
                var pregnancies = Application.Settings.KickData.ActivePregnancies;
                if (pregnancies.Count() == 1)
                {
                    _pregnancyId = pregnancies.FirstOrDefault().PregnancyId;
                }
                else if (pregnancies.Count() > 0)
                {
                    var parameters = new SelectPregnancyPageViewModel.Parameters
                    {
                        PregnancyStats = pregnancies,
                        IsKickHistory = true
                    };

                    var result = await _dialogService.ShowDialogAsync(nameof(Views.SelectPregnancyPage), parameters.GetDialogParameters());
                    // The chosen id comes back under the "PregnancyId" key of the dialog result.
                    _pregnancyId = result.Parameters.GetValue<Guid>("PregnancyId");
                }
            }

            _loaded = false;
            LoadSessions();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        private async void LoadSessions()
        {
            try
            {
                // A null or empty collection is replaced by a fresh one, so the steps below always
                // have a list to append to.
                if (KickSessions == null || !KickSessions.Any())
                {
                    KickSessions = new ObservableCollection<KickSessionViewModel>();
                }

                var list = KickSessions;
                // The offset is the number of rows already held, or -1 when none are; with 20 of
                // 25 sessions held it is 20.
                var loaded = list.Any() ? list.Count() : -1;

                // Loading stops once the held count equals the total the service last reported, so
                // with 25 total and 25 held nothing is fetched. With an empty list the -1 never
                // equals a total, so every call fetches.
                if (_totalSessions != loaded)
                {
                    var sessions = await _kickSessionService.GetKickSessions(_pregnancyId, loaded);
                    _totalSessions = sessions.TotalNumberOfSessions;

                    foreach (var session in sessions.KickSessions)
                    {
                        // Rows are numbered downward from the total: with 25 sessions the first row
                        // gets 25, the next 24, and the first row of the second page of 20 gets 5.
                        var vm = new KickSessionViewModel(session, _totalSessions - list.Count);
                        // The handler captures this row, so tapping it opens the breakdown for
                        // exactly this session and its number.
                        vm.OpenKickSessionEvent += (s, e) => OpenSelectedKickSession(vm);
                        list.Add(vm);
                    }

                    KickSessions = list;
                    // An empty result shows the empty layout, and any exception from the service
                    // or from row building shows the error layout instead.
                    CurrentState = KickSessions.Any() ? LayoutState.None : LayoutState.Empty;
                }
            }
            catch
            {
                CurrentState = LayoutState.Error;
            }
        }

        private async void StartCounting()
        {
            var parameters = new CountPageViewModel.Parameters
            {
                PregnancyId = _pregnancyId
            };
            // The absolute URI rebuilds the page stack from the master-detail root with the count
            // page on top, rather than pushing onto this list.
            await _navigationService.NavigateAsync("DraletoApp:///DraletoMasterDetailPage/DraletoNavigationPage/CountPage", parameters.GetNavigationParameters());
        }

        private async void OpenSelectedKickSession(KickSessionViewModel kickSession)
        {
            // The breakdown receives the session data together with the row's displayed number, so
            // both pages show the same figure.
            var parameters = new KickSessionBreakdownPageViewModel.Parameters
            {
                KickSession = kickSession.KickSession,
                SessionNumber = kickSession.Index,
            };

            await _navigationService.NavigateAsync(nameof(Views.KickSessionBreakdownPage), parameters.GetNavigationParameters());
        }

        private void BottomReached()
        {
            LoadSessions();
        }

        /// <summary>
        /// Typed wrapper over the navigation parameters; the pregnancy history page fills
        /// PregnancyId when it opens this list.
        /// </summary>
        public class Parameters : Application.DraletoNavigationParameters<Parameters>
        {
            public Parameters()
            {
            }

            public Parameters(INavigationParameters parameters) : base(parameters)
            {
            }

            public Guid PregnancyId { get; set; }
        }
    }
}
