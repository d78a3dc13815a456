/*
 * Tag item for one baby on the pregnancy history page. It carries the baby's name, index, average
 * session length and average movement strength from precomputed statistics, along with that baby's
 * kick records. Tapping the tag raises an event that the history page handles to change the
 * selected baby.
 */
using System;
using System.Collections.Generic;
using DRALETO.DTO;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using Prism.Commands;
using Prism.Mvvm;

namespace DRALETO.Mobile.ViewModels
{
    public class PregnancyBabyHistoryViewModel : BindableBase, ITagItem
    {
        private string _averageTime;
        private double? _averageStrength;
        private string _tagTitle;
        private int _index;
        private bool _isSelected;
        private IList<BabyKicksDto> _babyKicks;

        public event EventHandler SelectTagEvent;

        public string AverageTime
        {
            get => _averageTime;
            set => SetProperty(ref _averageTime, value);
        }

        public double? AverageStrength
        {
            get => _averageStrength;
            set => SetProperty(ref _averageStrength, value);
        }

        public string TagTitle
        {
            get => _tagTitle;
            set => SetProperty(ref _tagTitle, value);
        }

        public int Index
        {
            get => _index;
            set => SetProperty(ref _index, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public IList<BabyKicksDto> BabyKicks
        {
            get => _babyKicks;
            set => SetProperty(ref _babyKicks, value);
        }

        public DelegateCommand SelectTagCommand => new DelegateCommand(BabySelected);

        public PregnancyBabyHistoryViewModel(KickSessionService kickSessionService, Guid pregnancyId, BabyStatsDto baby, IList<BabyKicksDto> babyKicks)
        {
            TagTitle = baby.BabyName;

            BabyKicks = babyKicks;
            // Index comes from the statistics, not from the tag's position in the page's list.
            Index = baby.Index;

            // The average length is read as ticks, so 6,000,000,000 becomes a ten-minute TimeSpan
            // before formatting; the value is cast to long first.
            AverageTime = TimeSpanUtilities.ToFormatedTime(TimeSpan.FromTicks((long)baby.AverageKickSessionLength));

            AverageStrength = baby.AverageMovementStrength;
        }

        private void BabySelected()
        {
            SelectTagEvent?.Invoke(this,null);
        }
    }
}
