using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels.Count;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Counts ten kicks for each baby of a pregnancy, of a number of babies, or of the unfinished
    /// session kept in Settings.KickData.CurrentKickSession. Every kick or undo updates that kept
    /// session; once each baby has ten the session goes on to FinalizeKickSessionPage.
    /// </summary>
    public class CountPageViewModel : DraletoPageViewModel, INavigatedAware
    {
        private IList<CountTagItem> _babies;
        private int _babyIndex;
        private bool _isMultiples;
        private bool _isShown;

        private Guid _sessionId;
        private Guid? _pregnancyId;

        public IList<CountTagItem> Babies
        {
            get => _babies;
            set => SetProperty(ref _babies, value);
        }

        public int BabyIndex
        {
            get => _babyIndex;
            set => SetProperty(ref _babyIndex, value);
        }

        public bool IsMultiples
        {
            get => _isMultiples;
            set => SetProperty(ref _isMultiples, value);
        }

        public DelegateCommand HowToCommand => new DelegateCommand(async () =>
            await _navigationService.NavigateAsync("HowToPage", new HowToPageViewModel.Parameters { IsInitialLoad = false }.GetNavigationParameters(), true));

        private IEnumerable<CountBabyViewModel> CountBabies => Babies.Cast<CountBabyViewModel>();

        public CountPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            _isShown = false;
        }

        /// <summary>
        /// The first visit builds the babies, and offers the unfinished session when one is kept
        /// and this is a new count; a kept session already counted in full goes on to finalizing.
        /// Coming back from finalizing may ask to undo the last kick.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters navigationParameters)
        {
            var parameters = new Parameters(navigationParameters);
            var kept = Settings.KickData.CurrentKickSession;
            var offerKept = false;

            if (Babies == null)
            {
                if (parameters.ContinueCounting && kept != null)
                {
                    Load(kept);
                    if (CountBabies.All(b => b.IsComplete))
                    {
                        KickCounted(CountBabies.Last());
                    }
                }
                else
                {
                    Load(parameters.PregnancyId, parameters.NumberOfBabies);
                }
                offerKept = !parameters.ContinueCounting && kept != null;
            }
            else if (parameters.UndoLastKick)
            {
                var baby = CountBabies.Where(b => b.KickTimes.Any()).OrderBy(b => b.KickTimes.Last()).LastOrDefault();
                baby?.Undo();
                BabyIndex = baby?.Index ?? BabyIndex;
            }

            if (!_isShown)
            {
                _isShown = true;
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    foreach (var baby in CountBabies)
                    {
                        baby.UpdateElapsedTime();
                    }
                    return _isShown;
                });
            }

            if (offerKept)
            {
                await _navigationService.NavigateAsync("PreviousKickSessionDialog");
            }
        }

        private void Load(Guid pregnancyId, int numberOfBabies)
        {
            var pregnancy = Settings.KickData.ActivePregnancies.FirstOrDefault(p => p.PregnancyId == pregnancyId);
            _sessionId = Guid.NewGuid();
            _pregnancyId = pregnancy?.PregnancyId;

            if (pregnancy != null)
            {
                SetBabies(pregnancy.BabyStats.OrderBy(b => b.Index).Select(b => new CountBabyViewModel(b.Index, b.BabyName, b.BabyId)));
            }
            else
            {
                SetBabies(Enumerable.Range(0, Math.Max(numberOfBabies, 1)).Select(i => new CountBabyViewModel(i, string.Format(_translationService.Translate("BabyNumber"), i + 1), Guid.Empty)));
            }
        }

        private void Load(KickSessionDto session)
        {
            _sessionId = session.Id;
            _pregnancyId = session.PregnancyId;
            SetBabies(session.BabyKicks.OrderBy(b => b.BabyIndex).Select(b =>
                new CountBabyViewModel(b.BabyIndex, b.BabyName, b.BabyId, JsonConvert.DeserializeObject<List<DateTime>>(b.KickTimesJson))));
        }

        private void SetBabies(IEnumerable<CountBabyViewModel> babies)
        {
            var list = babies.ToList();
            foreach (var baby in list)
            {
                baby.CountChanged += (s, e) => KickCounted(baby);
            }

            Babies = list.Cast<CountTagItem>().ToList();
            IsMultiples = list.Count > 1;
            BabyIndex = (list.FirstOrDefault(b => !b.IsComplete) ?? list[0]).Index;
        }

        /// <summary>
        /// Keeps the session as it now stands (nothing once every kick is undone). A baby that
        /// reaches ten hands over to the next baby still counting; when none is left, the session
        /// is finalized.
        /// </summary>
        private async void KickCounted(CountBabyViewModel baby)
        {
            var session = GetKickSession();
            Settings.KickData.CurrentKickSession = CountBabies.Any(b => b.KickTimes.Any()) ? session : null;

            if (!baby.IsComplete)
            {
                return;
            }

            var next = CountBabies.FirstOrDefault(b => !b.IsComplete);
            if (next != null)
            {
                BabyIndex = next.Index;
            }
            else
            {
                var parameters = new FinalizeKickSessionPageViewModel.Parameters { KickSession = session };
                await _navigationService.NavigateAsync("FinalizeKickSessionPage", parameters.GetNavigationParameters());
            }
        }

        private KickSessionDto GetKickSession()
        {
            var userId = _authService.IsLoggedIn() ? Settings.Authentication.CurrentUserId : 0;
            var kicks = CountBabies.SelectMany(b => b.KickTimes).ToList();

            return new KickSessionDto
            {
                Id = _sessionId,
                UserId = userId,
                PregnancyId = _pregnancyId,
                SessionTime = (kicks.Any() ? kicks.Min() : DateTime.Now).ToUniversalTime(),
                InsertDateUtc = DateTime.UtcNow,
                BabyKicks = CountBabies.Select(b => b.ToBabyKicks(userId)).ToList()
            };
        }

        public class Parameters : DraletoNavigationParameters<Parameters>
        {
            public Parameters() { }

            public Parameters(INavigationParameters parameters) : base(parameters) { }

            public Guid PregnancyId { get; set; }

            /// <summary>
            /// Resumes the session kept in Settings.KickData.CurrentKickSession.
            /// </summary>
            public bool ContinueCounting { get; set; }

            /// <summary>
            /// How many babies to count for when no pregnancy is given.
            /// </summary>
            public int NumberOfBabies { get; set; }

            /// <summary>
            /// Sent back by the finalize page to take away the last kick.
            /// </summary>
            public bool UndoLastKick { get; set; }
        }
    }
}
