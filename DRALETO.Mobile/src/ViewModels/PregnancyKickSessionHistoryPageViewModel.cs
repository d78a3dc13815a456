/*
 * Shows per-baby kick history for one pregnancy and links from it to the session list, a new
 * count, and a shared spreadsheet export. Initialization stores the pregnancy statistics from the
 * navigation parameters and starts loading without awaiting it, so the loading layout stays up
 * until the load sets another state. The load fetches sessions once, regroups their kick records
 * by baby into tag items and selects the first tag. The other commands reuse the stored
 * statistics, either for the pregnancy id or for the export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Models;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using DRALETO.DTO;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.Mobile.ViewModels
{
    public class PregnancyKickSessionHistoryPageViewModel : DraletoPageViewModel, IInitializeAsync
    {
        private readonly PregnancyService _pregnancyService;
        private readonly FileService _fileService;

        private bool _noKickSessions;
        private string _pregnancyName;
        private List<ITagItem> _babies;
        private ITagItem _selectedBaby;
        private int _babyIndex;
        private bool _isMultiple;
        private string _errorMessage;
        private PregnancyStatsDto _pregnancyStats;

        public bool NoKickSessions
        {
            get => _noKickSessions;
            set => SetProperty(ref _noKickSessions, value);
        }

        public string PregnancyName
        {
            get => _pregnancyName;
            set => SetProperty(ref _pregnancyName, value);
        }

        public List<ITagItem> Babies
        {
            get => _babies;
            set => SetProperty(ref _babies, value);
        }

        public ITagItem SelectedBaby
        {
            get => _selectedBaby;
            set => SetProperty(ref _selectedBaby, value);
        }

        public int BabyIndex
        {
            get => _babyIndex;
            set => SetProperty(ref _babyIndex, value);
        }

        public bool IsMultiple
        {
            get => _isMultiple;
            set => SetProperty(ref _isMultiple, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public DelegateCommand ViewSessionsCommand => new DelegateCommand(ViewSessions);

        public DelegateCommand CountKicksCommand => new DelegateCommand(CountKicks);

        public DelegateCommand SendEmailCommand => new DelegateCommand(SendEmail);

        public PregnancyKickSessionHistoryPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, KickSessionService kickSessionService, PregnancyService pregnancyService, FileService fileService) : base(navigationService, dialogService, authService, translationService, pregnancyService, kickSessionService)
        {
            _pregnancyService = pregnancyService;
            _fileService = fileService;
        }

        public async Task InitializeAsync(INavigationParameters navigationParameters)
        {
            CurrentState = LayoutState.Loading;
            var param = new Parameters(navigationParameters);
            _pregnancyStats = param.PregnancyStats;

            // LoadPregnancy is async void, so this method returns before the data arrives, and
            // exceptions are handled only by the load's own catch.
            LoadPregnancy();
        }

        private async void LoadPregnancy()
        { 
            try
            {
                var babies = new List<ITagItem>();

                // With an empty pregnancy id nothing is fetched and the tags stay as they were;
                // the final state then follows the previous value of NoKickSessions.
                if (_pregnancyStats.PregnancyId != Guid.Empty)
                {
                    // Offset 0 asks for sessions from the start.
                    var list = await _kickSessionService.GetKickSessions(_pregnancyStats?.PregnancyId ?? Guid.Empty, 0);

                    // Babies are walked in Index order, so the tags appear in that order.
                    foreach (var baby in _pregnancyStats?.BabyStats?.OrderBy(b => b.Index))
                    {
                        // Gathers every session's records for this baby, oldest session first. A
                        // baby with two records in one session and one in a later session yields
                        // three items, and a baby with none gets no tag.
                        var babyKicks = list.KickSessions.OrderBy(k => k.SessionTime).SelectMany(s => s.BabyKicks.Where(b => b.BabyIndex == baby.Index)).ToList();
                        if (babyKicks.Count() != 0)
                        {
                            var vm = new PregnancyBabyHistoryViewModel(_kickSessionService, _pregnancyStats.PregnancyId, baby, babyKicks);
                            vm.SelectTagEvent += (s, e) => SelectBaby(vm);
                            babies.Add(vm);
                        }
                    }

                    Babies = babies;
                    NoKickSessions = Babies.Count == 0;
                    // Several tags turn on the multiple-baby layout; one tag or none leaves it
                    // off.
                    IsMultiple = Babies.Count > 1;

                    // The first tag is selected by list position; with no tags, SelectedBaby keeps
                    // its earlier value.
                    BabyIndex = 0;
                    if (!NoKickSessions)
                    {
                        SelectedBaby = Babies[BabyIndex];
                    }
                }

                CurrentState = NoKickSessions ? LayoutState.Empty : LayoutState.None;
            }
            catch (Exception e)
            {
                CurrentState = LayoutState.Error;
                // The error layout shows the exception's message followed by its stack trace.
                ErrorMessage = e.Message + System.Environment.NewLine + e.StackTrace;
            }
        }

        private void SelectBaby(PregnancyBabyHistoryViewModel vm)
        {
            // BabyIndex becomes the baby's Index from the statistics, not the tag's position in
            // Babies.
            BabyIndex = vm.Index;
        }

        private async void ViewSessions()
        {
            var param = new KickSessionListPageViewModel.Parameters { PregnancyId = _pregnancyStats.PregnancyId };
            // Relative navigation pushes the session list onto the current stack and carries only
            // the pregnancy id.
            await _navigationService.NavigateAsync(nameof(Views.KickSessionListPage), param.GetNavigationParameters());
        }

        private async void CountKicks()
        {
            var param = new CountPageViewModel.Parameters { PregnancyId = _pregnancyStats.PregnancyId };
            await _navigationService.NavigateAsync(nameof(Views.CountPage), param.GetNavigationParameters());
        }

        private async Task EmailResults()
        {
            // The flags are set only in the Granted branches. Unknown or Denied requests a
            // permission and runs the whole check again, and any other status leaves the flag
            // false. Unless both flags are true, the method shows a translated error and returns.
            var canWrite = false;
            var canRead = false;
            var readStatus = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            switch (readStatus)
            {
                case PermissionStatus.Unknown:
                case PermissionStatus.Denied:
                    await Permissions.RequestAsync<Permissions.StorageWrite>();
                    await EmailResults();
                    break;
                case PermissionStatus.Granted:
                    canRead = true;
                    break;
            }

            var writeStatus = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            switch (writeStatus)
            {
                case PermissionStatus.Unknown:
                case PermissionStatus.Denied:
                    await Permissions.RequestAsync<Permissions.StorageWrite>();
                    await EmailResults();
                    break;
                case PermissionStatus.Granted:
                    canWrite = true;
                    break;
            }

            writeStatus = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (!(canRead && canWrite))
            {
                ShowMessage(_translationService.Translate("ErrorTitle"), _translationService.Translate("CantSendEmailMessage"));
                return;
            }
        }

        private async void SendEmail()
        {
            // The file service builds spreadsheet files from the stored statistics. Each returned
            // item is formatted as a string and used as a file path for sharing.
            var files = await _fileService.CreateKickSessionExcel(_pregnancyStats);

            List<ShareFile> shareFiles = new List<ShareFile>();
            foreach(var file in files)
            {
                shareFiles.Add(new ShareFile($"{file}"));
            }
            // The share sheet opens only when at least one file was produced.
            if (shareFiles.Count != 0)
            {
                await Share.RequestAsync(new ShareMultipleFilesRequest
                {
                    Files = shareFiles,
                });
            }
        }

        /// <summary>
        /// Typed wrapper over the navigation parameters, carrying the statistics this page is built
        /// from.
        /// </summary>
        public class Parameters : Application.DraletoNavigationParameters<Parameters>
        {
            public Parameters()
            {
            }

            public Parameters(INavigationParameters parameters) : base(parameters)
            {
            }

            public PregnancyStatsDto PregnancyStats { get; set; }
        }
    }
}
