/*
 * On arrival it reads the story id from the navigation parameters and asks BabySaveService for the
 * story. It then fills the name, text and image URL, or switches to the error layout when the call
 * fails. The image and share commands read those properties when they run, so before loading
 * finishes they see null.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// One baby-save story, fetched by its id in the app language; its photo opens large in a
    /// dialog and the story can be shared.
    /// </summary>
    public class BabySaveStoryPageViewModel : DraletoPageViewModel, INavigatedAware
    {
        private readonly BabySaveService _babySaveService;
        private readonly SocialService _socialService;

        private string _babyName;
        public string BabyName
        {
            get { return _babyName; }
            set { SetProperty(ref _babyName, value); }
        }

        private string _story;
        public string Story
        {
            get { return _story; }
            set { SetProperty(ref _story, value); }
        }

        private string _imageUrl;
        public string ImageUrl
        {
            get { return _imageUrl; }
            set { SetProperty(ref _imageUrl, value); }
        }

        /// <summary>
        /// Built anew on each read, and uses ImageUrl as it is at the moment of the tap.
        /// </summary>
        public DelegateCommand ShowBabyImageCommand => new DelegateCommand(() => ShowImage(ImageUrl));

        /// <summary>
        /// Only the baby's name is passed to the share.
        /// </summary>
        public DelegateCommand ShareCommand => new DelegateCommand(() => _socialService.ShareBabySave(BabyName));

        public BabySaveStoryPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, BabySaveService babySaveService, SocialService socialService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _babySaveService = babySaveService;
            _socialService = socialService;
        }

        public async void OnNavigatedTo(INavigationParameters navigationParameters)
        {
            // The id comes through the same Parameters class the list page filled.
            var result = await _babySaveService.GetBabySaveStory(new Parameters(navigationParameters).BabySaveStoryId);
            if (!result.WasSuccessful)
            {
                // Returns before the setters, so the properties keep their earlier values, which
                // are null on a first visit.
                CurrentState = LayoutState.Error;
                return;
            }

            BabyName = result.Data.BabyName;
            Story = result.Data.Story;
            ImageUrl = result.Data.ImageUrl;
            // Switches to content only after all three properties are set.
            CurrentState = LayoutState.None;
        }

        public void OnNavigatedFrom(INavigationParameters navigationParameters)
        {
        }

        /// <summary>
        /// Carries only the story id between pages.
        /// </summary>
        public class Parameters : DraletoNavigationParameters<Parameters>
        {
            public Parameters()
            {
            }

            public Parameters(INavigationParameters parameters)
                : base(parameters)
            {
            }

            public Guid BabySaveStoryId { get; set; }
        }
    }
}
