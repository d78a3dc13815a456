using DRALETO.DTO;
using DRALETO.Mobile.Controls;
using Prism.Commands;
using System;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// One story row: the baby's name and photo, and the action run when the row is tapped.
    /// </summary>
    public class BabySaveStoryViewModel : BaseListViewElement
    {
        private readonly Action _openStoryAction;

        public string BabyName { get; }

        public string ImageUrl { get; }

        public DelegateCommand OpenStoryCommand => new DelegateCommand(_openStoryAction);

        public BabySaveStoryViewModel(BabySaveStoryDto story, Action openStoryAction)
        {
            BabyName = story.BabyName;
            ImageUrl = story.ImageUrl;
            _openStoryAction = openStoryAction;
        }
    }
}
