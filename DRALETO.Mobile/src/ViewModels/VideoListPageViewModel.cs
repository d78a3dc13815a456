/*
 * Shows the videos of one category passed in through navigation parameters. OnNavigatedTo reads
 * the category name and video list, LoadResources turns each video into a row view model wired to
 * open its URL, and CurrentState switches between the list, empty and error layouts. Refresh
 * rebuilds the rows from the same stored list without fetching anything.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Logic;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Views.Dialogs;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.DTO.DatabaseDtos;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
	public class VideoListPageViewModel : DraletoPageViewModel, INavigatedAware
    {
		private readonly WebsiteService _websiteService;

		private string _videoCategoryName;
		public string VideoCategoryName
		{
			get { return _videoCategoryName; }
			set { SetProperty(ref _videoCategoryName, value); }
		}

		private IList<VideoViewModel> _videoViewModels;
		public IList<VideoViewModel> Videos
		{
			get { return _videoViewModels; }
			set { SetProperty(ref _videoViewModels, value); }
		}

		/// <summary>
		/// Set only from navigation parameters; LoadResources and Refresh read it.
		/// </summary>
		private IList<VideoDto> videosList;

		public VideoListPageViewModel(INavigationService navigationService,
									  IDialogService dialogService,
									  AuthService authService,
									  TranslationService translationService,
									  WebsiteService websiteService,
									  PregnancyService pregnancyService)
			: base(navigationService, dialogService, authService, translationService, pregnancyService)
		{
			_websiteService = websiteService;
		}


		public async void OnNavigatedTo(INavigationParameters navigationParameters)
		{
			// The received parameters are read through the same Parameters type that the sender
			// filled.
			var parameters = new Parameters(navigationParameters);
			if (parameters != null)
			{
				VideoCategoryName = parameters.VideoCategoryName;
				videosList = parameters.Videos;
				await LoadResources();
			}
		}

		public void OnNavigatedFrom(INavigationParameters navigationParameters)
		{

		}

		private async Task LoadResources()
		{
			try
			{
				var videosTmp = new List<VideoViewModel>();
				if (videosList.Any())
				{
					foreach (VideoDto v in videosList)
					{
						var videoViewModel = new VideoViewModel(v.Name, v.Text, v.Url, v.ThumbnailUrl);
						// The handler captures this video's URL, so opening a row opens that row's
						// link.
						videoViewModel.OpenVideoEvent += (s, e) => OpenLink(v.Url);
						videosTmp.Add(videoViewModel);
					}

					videosTmp.SetFirstAndLastElements();
				}



				Videos = videosTmp.ToList();

				CurrentState = Videos.Any() ? LayoutState.None : LayoutState.Empty;
			}
			catch (Exception ex)
			{
				// A null video list, or any other error while building rows, shows the error
				// layout.
				CurrentState = LayoutState.Error;
			}
		}

		public void OpenLink(string link)
        {

			// Null or empty links are ignored.
			if (!string.IsNullOrEmpty(link))
            {
				_websiteService.OpenLink(link);
			}
        }

		public async void Refresh()
		{
			await LoadResources();
		}


		/// <summary>
		/// The parameterless constructor serves the sender, which sets the properties and calls
		/// GetNavigationParameters. The other constructor passes received parameters to the base,
		/// and OnNavigatedTo then reads the properties from it.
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

			public string VideoCategoryName { get; set; }

			public IList<VideoDto> Videos { get; set; }
		}

	}
}
