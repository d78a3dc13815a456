/*
 * Lists the baby-save stories. Every arrival on the page and every refresh runs the same load,
 * which replaces the list with new view models and picks the empty or content layout. Each story
 * view model carries a tap action bound to its own story, which opens the story page by id.
 */
using DRALETO.DTO;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// The baby-save stories in the app language, loaded each time the page is shown and on pull
    /// to refresh. A tapped story opens on its own page.
    /// </summary>
    public class BabySaveStoryListPageViewModel : DraletoPageViewModel, INavigatedAware
    {
        private readonly BabySaveService _babySaveService;

        private IList<BabySaveStoryViewModel> _babySaves;
        public IList<BabySaveStoryViewModel> BabySaves
        {
            get { return _babySaves; }
            set { SetProperty(ref _babySaves, value); }
        }

        /// <summary>
        /// A new command on each read, running the same load as a page visit.
        /// </summary>
        public DelegateCommand RefreshCommand => new DelegateCommand(async () => await LoadStories());

        public BabySaveStoryListPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, BabySaveService babySaveService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _babySaveService = babySaveService;
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            await LoadStories();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        private async Task LoadStories()
        {
            var stories = await _babySaveService.GetBabySaveStories();
            // Each lambda captures its own story s, so a tap opens the story it was built from.
            BabySaves = stories.Select(s => new BabySaveStoryViewModel(s, () => OpenStory(s))).ToList();
            BabySaves.SetFirstAndLastElements();
            // With no stories the Empty layout is shown, for instance when the service returns an
            // empty list.
            CurrentState = BabySaves.Any() ? LayoutState.None : LayoutState.Empty;
        }

        private async void OpenStory(BabySaveStoryDto story)
        {
            // Only the id travels; the story page fetches its own copy.
            var parameters = new BabySaveStoryPageViewModel.Parameters { BabySaveStoryId = story.Id };
            await _navigationService.NavigateAsync("BabySaveStoryPage", parameters.GetNavigationParameters());
        }
    }
}
