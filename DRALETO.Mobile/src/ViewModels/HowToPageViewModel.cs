/*
 * Builds five translated slides and steps through them by index. Title, button text and first-page
 * state follow that index. Initialize reads whether this is the first run, which sets the
 * background. Only Next on the last slide records the how-to as shown before closing the modal;
 * the close command just goes back.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Slides that explain how to count, shown modally over the home page. On the first run the
    /// page has a solid background and no close button, so only finishing the slides closes it.
    /// </summary>
    public class HowToPageViewModel : DraletoPageViewModel, IInitialize
    {
        private readonly VersionTrackingService _versionTrackingService;
        private int _howToIndex;
        private bool _isInitialLoad;

        public IList<HowToContentViewModel> HowToContent { get; }

        public int HowToIndex
        {
            get { return _howToIndex; }
            set
            {
                // These three properties are derived from the index, so they are raised only when
                // the index really changes.
                if (SetProperty(ref _howToIndex, value))
                {
                    RaisePropertyChanged(nameof(IsFirstPage));
                    RaisePropertyChanged(nameof(ButtonText));
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        public bool IsInitialLoad
        {
            get { return _isInitialLoad; }
            set
            {
                SetProperty(ref _isInitialLoad, value);
                // BackgroundColor is derived from IsInitialLoad, so it is raised along with it.
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }

        public bool IsFirstPage => HowToIndex == 0;

        /// <summary>
        /// With the five slides built in the constructor, this is true at index 4.
        /// </summary>
        public bool IsLastPage => HowToIndex == HowToContent.Count - 1;

        public string Title => HowToContent[HowToIndex].Title;

        public string ButtonText => _translationService.Translate(IsLastPage ? "LetsDoIt" : "Next");

        /// <summary>
        /// The first run gets solid white. Otherwise the background is an ARGB colour with partial
        /// alpha, so the page underneath shows through.
        /// </summary>
        public Color BackgroundColor => IsInitialLoad ? Color.White : Color.FromHex("#75000000");

        public DelegateCommand NextCommand => new DelegateCommand(Next);

        /// <summary>
        /// On the first slide Back does nothing, so the index never goes below 0.
        /// </summary>
        public DelegateCommand BackCommand => new DelegateCommand(() =>
        {
            if (!IsFirstPage)
            {
                HowToIndex--;
            }
        });

        public DelegateCommand CloseCommand => new DelegateCommand(Close);

        public HowToPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, VersionTrackingService versionTrackingService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _versionTrackingService = versionTrackingService;

            HowToContent = new List<HowToContentViewModel>();
            // Slides 1 to 5 take their image and text keys from i; for example, i = 2 gives
            // howto2.png and HowTo_Title_2. Only i = 4 is the strength slide.
            for (int i = 1; i <= 5; i++)
            {
                HowToContent.Add(new HowToContentViewModel
                {
                    Image = $"howto{i}.png",
                    Title = translationService.Translate($"HowTo_Title_{i}"),
                    Message = translationService.Translate($"HowTo_Message_{i}"),
                    StrengthPage = i == 4
                });
            }
        }

        public void Initialize(INavigationParameters parameters)
        {
            IsInitialLoad = new Parameters(parameters).IsInitialLoad;
        }

        private void Next()
        {
            // Before the last slide, Next only advances the index.
            if (!IsLastPage)
            {
                HowToIndex++;
                return;
            }

            // Only this path records the how-to as shown; CloseCommand skips it.
            _versionTrackingService.ShownHowTo();
            Close();
        }

        private async void Close()
        {
            // The page is opened modally from the landing page, so going back closes it.
            await _navigationService.GoBackAsync();
        }

        public class Parameters : DraletoNavigationParameters<Parameters>
        {
            public Parameters() { }

            public Parameters(INavigationParameters parameters) : base(parameters) { }

            public bool IsInitialLoad { get; set; }
        }
    }

    /// <summary>
    /// One slide of the how-to. The strength slide shows its text from the page's own spans.
    /// </summary>
    public class HowToContentViewModel
    {
        public string Image { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// True only for the fourth slide, as set in the constructor.
        /// </summary>
        public bool StrengthPage { get; set; }
    }
}
