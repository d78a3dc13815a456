/*
 * Loads video categories from the video service each time the page is navigated to or refreshed,
 * and exposes one row view model per category. Choosing a row navigates to the video list page
 * with that category's name and videos. CurrentState shows the list, an empty layout or an error
 * layout, depending on how the load ends.
 */
using Prism.Navigation;
using Prism.Services.Dialogs;
using DRALETO.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.Mobile.Controls;
using DRALETO.DTO.DatabaseDtos;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
	public class VideoCategoryTypeListPageViewModel : DraletoPageViewModel, INavigationAware
    {
		private readonly VideoService _videoService;
		private IList<VideoCategoryTypeViewModel> _videoCategoryTypeViewModels;
		public IList<VideoCategoryTypeViewModel> VideoCategoryTypes
		{
			get { return _videoCategoryTypeViewModels; }
			set { SetProperty(ref _videoCategoryTypeViewModels, value); }
		}

		public VideoCategoryTypeListPageViewModel(INavigationService navigationService,
													  IDialogService dialogService,
													  AuthService authService,
													  TranslationService translationService,
													  VideoService videoService,
													  PregnancyService pregnancyService)
			: base(navigationService, dialogService, authService, translationService, pregnancyService)
		{
			_videoService = videoService;
		}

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
				IList<VideoCategoryTypeDto> categories = await _videoService.GetVideos();

				var videoCategoryTypesTmp = new List<VideoCategoryTypeViewModel>();

				if (categories.Any())
				{
					foreach (VideoCategoryTypeDto v in categories)
					{
						// The lambda captures this iteration's category, so each row opens its own
						// category; the count shown is the number of videos in it.
						var videoCategoryTypeViewModel = new VideoCategoryTypeViewModel(v.Text, v.Videos.Count(), () => OpenCategory(v), _translationService);
						videoCategoryTypesTmp.Add(videoCategoryTypeViewModel);
					}

					// Called only when at least one row exists.
					videoCategoryTypesTmp.SetFirstAndLastElements();
				}

				// A new list is assigned, so the property change notifies bindings.
				VideoCategoryTypes = videoCategoryTypesTmp.ToList();
				CurrentState = VideoCategoryTypes.Any() ? LayoutState.None : LayoutState.Empty;
			}
			catch (Exception ex)
			{
				// Any failure while loading, including one from the service call, shows the error
				// layout and leaves the previous list in place.
				CurrentState = LayoutState.Error;
			}
		}

		public void OpenCategory(VideoCategoryTypeDto videoCategory)
		{
			var parameters = new VideoListPageViewModel.Parameters { VideoCategoryName = videoCategory.Text, Videos = videoCategory.Videos };
			// The navigation task is not awaited, so this returns before navigation finishes.
			_navigationService.NavigateAsync("VideoListPage", parameters.GetNavigationParameters());
		}

		public async void Refresh()
		{
			await LoadResources();
		}
    }
}
