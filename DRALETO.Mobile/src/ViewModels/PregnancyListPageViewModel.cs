/*
 * Shows the user's pregnancies as list cells and opens either a pregnancy's detail page or the add
 * flow. Every arrival on the page reloads the list from PregnancyService, so returning from the
 * detail or add page shows current data. Each cell's Open event calls OpenSelectedPregnancy with
 * that cell's PregnancyDto, and a trailing add cell passes null, which leads to Add. Any exception
 * while loading sets the Error state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Extensions.Dto;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace DRALETO.Mobile.ViewModels
{
    public class PregnancyListPageViewModel : DraletoPageViewModel, INavigationAware
    {
        private readonly PregnancyService _pregnancyService;
        private bool _noPregnancies;
        private ObservableCollection<PregnancyViewCellViewModel> _pregnancies;

        public bool NoPregnancies
        {
            get => _noPregnancies;
            set => SetProperty(ref _noPregnancies, value);
        }

        public ObservableCollection<PregnancyViewCellViewModel> Pregnancies
        {
            get => _pregnancies;
            set => SetProperty(ref _pregnancies, value);
        }

        /// <summary>
        /// A new DelegateCommand is created on every read of this property.
        /// </summary>
        public DelegateCommand AddCommand => new DelegateCommand(Add);
        public PregnancyListPageViewModel(INavigationService navigationService,
            IDialogService dialogService,
            TranslationService translationService,
            AuthService authService,
            PregnancyService pregnancyService)
: base(navigationService, dialogService, authService, translationService, pregnancyService, null)
        {

            _pregnancyService = pregnancyService;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            await UpdatePregnancies();
        }



        private async Task UpdatePregnancies()
        {
            try
            {
                var viewModels = new ObservableCollection<PregnancyViewCellViewModel>();
                var result = await _pregnancyService.GetPregnancies();

                // A null result leaves the collection empty, which gives the Empty state. A
                // non-null result always gets the add cell, so Empty is never shown then, even
                // with zero pregnancies.
                if (result != null)
                {

                    for (int i = 0; i < result.Count(); i++)
                    {
                        var pregnancy = result[i];
                        // Babies are sorted by BabyIndex; a null Babies list stays null.
                        pregnancy.Babies = pregnancy.Babies?.OrderBy(b => b.BabyIndex).ToList();
                        // Numbers count down, so with three pregnancies the first cell shows 3 and
                        // the last shows 1.
                        var vm = new PregnancyViewCellViewModel(_translationService, pregnancy, result.Count - i);
                        // The pregnancy variable is declared inside the loop body, so each handler
                        // captures its own pregnancy rather than the last one.
                        vm.Open += (s, e) => OpenSelectedPregnancy(pregnancy);
                        viewModels.Add(vm);
                    }

                    // The number is ignored for the add cell, whose constructor sets Number to an
                    // empty string when the pregnancy is null.
                    var addViewModel = new PregnancyViewCellViewModel(_translationService, null, 0);
                    addViewModel.Open += (s, e) => OpenSelectedPregnancy(null);
                    viewModels.Add(addViewModel);

                    viewModels.SetFirstAndLastElements();
                }
                Pregnancies = viewModels;

                CurrentState = Pregnancies.Any() ? LayoutState.None : LayoutState.Empty;
            }
            catch
            {
                CurrentState = LayoutState.Error;
            }
        }

        private async void OpenSelectedPregnancy(PregnancyDto pregnancy)
        {
            if (pregnancy != null)
            {
                var navigationParameters = new PregnancyInfoPageViewModel.Parameters
                {
                    PregnancyId = pregnancy.Id
                };

                await _navigationService.NavigateAsync("PregnancyInfoPage", navigationParameters.GetNavigationParameters());
            }
            else
            {
                Add();
            }

        }

        /// <summary>
        /// Sessions counted on the phone before there was a pregnancy are linked to the one added.
        /// </summary>
        private async void Add()
        {
            // IsAddingOrpahnedSessions is true when any stored recent session has no PregnancyId.
            // SuccessAction takes the user back from the edit page.
            var parameters = new EditPregnancyPageViewModel.Parameters
            {
                IsAddingOrpahnedSessions = Application.Settings.KickData.RecentKickSessions.Any(s => s.PregnancyId == null),
                SuccessAction = async () => await _navigationService.GoBackAsync()
            };

            await _navigationService.NavigateAsync("EditPregnancyPage", parameters.GetNavigationParameters());
        }
    }
}
