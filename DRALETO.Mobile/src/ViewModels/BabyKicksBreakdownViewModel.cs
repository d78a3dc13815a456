/*
 * Builds the display state for one baby's kicks within a recorded kick session. It sets the baby's
 * index and name, the span from the first to the last kick, the movement strength, and a list of
 * kick times padded with blanks up to the counting target. Selection is reported to the owning
 * page through SelectTagEvent, which SelectTagCommand raises.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using DRALETO.Mobile.ViewModels.Count;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DRALETO.Mobile.ViewModels
{
    public class BabyKicksBreakdownViewModel : BindableBase, ITagItem
    {
        public event EventHandler SelectTagEvent;

        private int _index;
        private string _tagTitle;
        private bool _isSelected;
        private ObservableCollection<string> _kicks;
        private string _totalTime;
        private int _movementStrength;

        public int Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }
        public string TagTitle
        {
            get { return _tagTitle; }
            set { SetProperty(ref _tagTitle, value); }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
        public ObservableCollection<string> Kicks
        {
            get { return _kicks; }
            set { SetProperty(ref _kicks, value); }
        }
        public string TotalTime
        {
            get { return _totalTime; }
            set { SetProperty(ref _totalTime, value); }
        }
        public int MovementStrength
        {
            get { return _movementStrength; }
            set { SetProperty(ref _movementStrength, value); }
        }
        public DelegateCommand SelectTagCommand => new DelegateCommand(BabySelected);

        public BabyKicksBreakdownViewModel(TranslationService translationService, BabyKicksDto babyKicks, Guid? pregnancyId)
        {
            //Get the baby name from the current pregnancy if available
            var pregnancy = Settings.KickData.ActivePregnancies.FirstOrDefault(p => p.PregnancyId == pregnancyId);
            Index = babyKicks.BabyIndex;
            TagTitle = pregnancy != null
                ? pregnancy.BabyStats.FirstOrDefault(bs => bs.Index == babyKicks.BabyIndex).BabyName
                : babyKicks.BabyName;
            IsSelected = false;
            // Entries equal to DateTime.MinValue are dropped, and the rest are sorted ascending,
            // so the displayed list runs from earliest to latest kick.
            var kicks = JsonConvert.DeserializeObject<List<DateTime>>(babyKicks.KickTimesJson).Where(x => x > DateTime.MinValue).OrderBy(x => x).ToList();
            // Kicks at 10:00:05 and 10:12:35 give a span of 12 minutes 30 seconds before
            // formatting.
            TotalTime = (kicks.Max() - kicks.Min()).ToFormatedTime();
            MovementStrength = babyKicks.Strength;
            var kicksList = kicks.Select(kt => kt.ToLongTimeString() ?? string.Empty).ToList();
            // Pads with empty strings so the view always shows at least the target number of rows.
            // For example, 7 kicks against a target of 10 get 3 blanks. Lists longer than the
            // target are not trimmed.
            while (kicksList.Count() < CountBabyViewModel.KicksToCount)
            {
                kicksList.Add(string.Empty);
            }

            Kicks = new ObservableCollection<string>(kicksList);
        }

        public void BabySelected()
        {
            // Passes null event args, so subscribers identify the baby from the sender or from
            // their captured instance.
            SelectTagEvent?.Invoke(this, null);
        }
    }
}
