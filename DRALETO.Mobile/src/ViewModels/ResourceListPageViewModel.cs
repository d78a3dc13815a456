/*
 * Shows a list of support resources fetched from the resource service, and refresh reloads it the
 * same way. LoadResources maps the service result to a layout state: a populated list for a
 * successful result with data, Empty for a successful but null or empty result, and Error for an
 * unsuccessful result or any exception during the call. Each resource becomes a ResourceViewModel
 * that shares the website service for opening links.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using DRALETO.DTO.DatabaseDtos;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Enums;
using DRALETO.Mobile.Application;

namespace DRALETO.Mobile.ViewModels
{
    public class ResourceListPageViewModel : DraletoPageViewModel, INavigationAware
    {
        private readonly ResourceService _resourceService;
        private readonly WebsiteService _websiteService;

        private ObservableCollection<ResourceViewModel> _resourceViewModels;
        public ObservableCollection<ResourceViewModel> ResourceViewModels
        {
            get { return _resourceViewModels; }
            set { SetProperty(ref _resourceViewModels, value); }
        }

        public DelegateCommand RefreshCommand
        { 
            get => new DelegateCommand(Refresh); 
        }

        public ResourceListPageViewModel(INavigationService navigationService, 
                                   IDialogService dialogService, 
                                   AuthService authService, 
                                   TranslationService translationService,
                                   WebsiteService websiteService,
                                   UserService userService,
                                   ResourceService resourceService,
                                   PregnancyService pregnancyService)
                                   : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _resourceService = resourceService;
            _websiteService = websiteService;
        }

        /// <summary>
        /// Navigation reloads without first switching to Loading; only Refresh shows the loading
        /// state.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            await LoadResources();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        private async Task LoadResources() 
        {
            try
            {
                var mobileAppResult = await _resourceService.GetResources();
                if (mobileAppResult.WasSuccessful)
                {
                    // The previous list is left in place here; only the layout state changes to
                    // Empty.
                    if (mobileAppResult.Data == null || !mobileAppResult.Data.Any())
                    {
                        CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.Empty;
                        return;
                    }

                    // The list is built fully before being assigned, so the bound view receives a
                    // single replaced collection instead of items added one at a time.
                    var resourceViewModels = new ObservableCollection<ResourceViewModel>();
                    foreach (var resource in mobileAppResult.Data)
                    {
                        resourceViewModels.Add(new ResourceViewModel(_websiteService, resource));
                    }
                    resourceViewModels.SetFirstAndLastElements();
                    ResourceViewModels = resourceViewModels;

                    CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.None;
                }
                else
                {
                    CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.Error;
                }
            }
            catch (System.Exception)
            { 
                // Any exception ends in the same Error state as an unsuccessful result, and the
                // exception itself is discarded.
                CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.Error;
            }
        }

        public async void Refresh() 
        {
            CurrentState = Xamarin.CommunityToolkit.UI.Views.LayoutState.Loading;
            await LoadResources();
        }
    }
}
