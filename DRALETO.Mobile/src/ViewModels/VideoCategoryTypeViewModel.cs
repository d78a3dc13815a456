/*
 * Row view model for one video category. It shows the title and a translated video count, and its
 * command runs the open action supplied by the page that created it.
 */
using DRALETO.Mobile.Controls;
using Prism.Commands;
using Prism.Services.Dialogs;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels.Authentication;
using DRALETO.Mobile.Views;
using DRALETO.Mobile.Views.Dialogs;
using System;

namespace DRALETO.Mobile.ViewModels
{
	public class VideoCategoryTypeViewModel : BaseListViewElement
	{
		public event EventHandler OpenCategoryEvent;
		private string _videoCategoryTypeTitle;
		public string VideoCategoryTypeTitle
		{
			get { return _videoCategoryTypeTitle; }
			set { SetProperty(ref _videoCategoryTypeTitle, value); }
		}

		private string _numberVideos;
		public string NumberVideos
		{
			get { return _numberVideos; }
			set { SetProperty(ref _numberVideos, value); }
		}

		private Action _openCategoryAction;

		public DelegateCommand OpenCategoryCommand
		{
			get { return new DelegateCommand(OpenCategory); }
		}

		public VideoCategoryTypeViewModel(string videoCategoryTypeTitle, int videoCount, Action openCategoryAction, TranslationService translationService)
        {
			VideoCategoryTypeTitle = videoCategoryTypeTitle;
			// The translated template receives the count as its first argument, so 4 videos fills
			// it with 4.
			NumberVideos = string.Format(translationService.Translate("NumberVideos"), videoCount);
			_openCategoryAction = openCategoryAction;
		}

		public void OpenCategory()
		{
			// A null action makes the command do nothing.
			if (_openCategoryAction != null)
				_openCategoryAction();
		}
	}
}
