/*
 * Row view model for one video. It holds the name, description, URL and thumbnail URL shown in the
 * list, and its command only raises OpenVideoEvent, leaving the owner to open the link.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels.Authentication;
using DRALETO.Mobile.Views.Dialogs;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.Mobile.ViewModels
{
	public class VideoViewModel : BaseListViewElement
	{
		/// <summary>
		/// Raised with null args, and without a subscriber the command does nothing.
		/// VideoListPageViewModel subscribes to it and opens the URL.
		/// </summary>
		public event EventHandler OpenVideoEvent;
		private string _videoName;
		public string VideoName
		{
			get { return _videoName; }
			set { SetProperty(ref _videoName, value); }
		}
		private string _videoDescription;
		public string VideoDescription
		{
			get { return _videoDescription; }
			set { SetProperty(ref _videoDescription, value); }
		}

		private string _videoUrl;
		public string VideoUrl
		{
			get { return _videoUrl; }
			set { SetProperty(ref _videoUrl, value); }
		}

		private string _thumbnailUrl;
		public string ThumbnailUrl
		{
			get { return _thumbnailUrl; }
			set { SetProperty(ref _thumbnailUrl, value); }
		}


		public DelegateCommand OpenUrlCommand
		{
			// A new command is built on every read.
			get { return new DelegateCommand(OpenUrl); }
		}

		public VideoViewModel(string videoName, string videoDescription,string videoUrl, string thumbnailUrl)
        {
			VideoName = videoName;
			VideoDescription = videoDescription;
			VideoUrl = videoUrl;
			ThumbnailUrl = thumbnailUrl;
		}

		public void OpenUrl()
		{
			OpenVideoEvent?.Invoke(this, null);
		}
	}
}
