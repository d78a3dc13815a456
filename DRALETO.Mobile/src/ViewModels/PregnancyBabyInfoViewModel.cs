/*
 * Builds the text and line chart for one baby's selectable tab. The constructor stores the baby
 * stats, the full and recent kick session lists and the average, then calls CreateChart once to
 * fill AverageTime, TotalSessions, Chart and LastNumberSessions. Nothing is recomputed afterwards,
 * so changing the stored lists later does not redraw the tab. SelectTagCommand raises
 * SelectTagEvent with this view model as sender, and SelectTag does not change IsSelected itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRALETO.DTO;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using Microcharts;
using Prism.Commands;
using Prism.Mvvm;
using SkiaSharp;

namespace DRALETO.Mobile.ViewModels
{
    public class PregnancyBabyInfoViewModel : BindableBase, ITagItem
    {
        private readonly TranslationService _translationService;
        private string _averageTime;
        private string _totalSessions;
        private LineChart _chart;
        private string _tagTitle;
        private int _index;
        private bool _isSelected;
        private string _lastNumberSessions;

        private BabyStatsDto _baby;
        /// <summary>
        /// Read as a tick count, both by TimeSpan.FromTicks and when compared against session ticks
        /// for the chart's upper bound.
        /// </summary>
        private long _average;
        private IList<BabyKicksDto> _sessions;
        private IList<BabyKicksDto> _recents;

        public string AverageTime
        {
            get => _averageTime;
            set => SetProperty(ref _averageTime, value);
        }

        public string TotalSessions
        {
            get => _totalSessions;
            set => SetProperty(ref _totalSessions, value);
        }

        public LineChart Chart
        {
            get => _chart;
            set => SetProperty(ref _chart, value);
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

        public string LastNumberSessions
        {
            get => _lastNumberSessions;
            set => SetProperty(ref _lastNumberSessions, value);
        }

        public event EventHandler SelectTagEvent;

        /// <summary>
        /// A new DelegateCommand is created on every read of this property.
        /// </summary>
        public DelegateCommand SelectTagCommand => new DelegateCommand(SelectTag);

        public PregnancyBabyInfoViewModel(TranslationService translationService, 
            BabyStatsDto baby, 
            IList<BabyKicksDto> sessions,
            IList<BabyKicksDto> recents,
            double average,
            int index)
        {
            _translationService = translationService;
            TagTitle = baby.BabyName;
            IsSelected = false;
            Index = index;
            _baby = baby;
            _sessions = sessions;
            _recents = recents;
            // The cast drops the fractional part of the tick count, so 1234.9 becomes 1234.
            _average = (long)average;

            // Runs last because it reads every field assigned above.
            CreateChart();
        }

        private void CreateChart()
        {
            AverageTime = string.Format(_translationService
                .Translate("AverageTime"), TimeSpanUtilities.ToFormatedTime(TimeSpan.FromTicks(_average)));
            TotalSessions = string.Format(_translationService.Translate("TotalSessions"), _sessions.Count());

            var entries = new List<ChartEntry>();

            // Sorting by StartTime puts the oldest session at the left of the chart; an empty
            // _recents gives a chart with no entries.
            foreach (var session in _recents.OrderBy(x => x.StartTime))
            {
                var totalTime = session.TotalTime();
                // Each point's value is in ticks, while its label shows whole minutes rounded up,
                // so a 90-second session is plotted at its ticks and labelled "2".
                entries.Add(new ChartEntry(totalTime.Ticks)
                {
                    Label = session.StartTime.Date.ToString("M/d"),
                    Color = SKColor.Parse("#EC242A"),
                    ValueLabel = Math.Ceiling(totalTime.TotalMinutes).ToString()
                });
            }

            // The top of the scale is the longest recent session plus 5%, or twice the average if
            // that is larger: with a 10-minute longest session and a 4-minute average it is 10.5
            // minutes in ticks. The Any() check is needed because Max throws on an empty sequence;
            // with no recents the bound is 0.
            var maxValue = (float)Math.Round(_recents.Any() ? Math.Max(_recents.Max(k => k.TotalTime().Ticks + (k.TotalTime().Ticks * .05)), _average * 2)  : 0);
            var minValue = 0;

            Chart = new LineChart
            {
                Entries = entries,
                BackgroundColor = SKColor.Empty,
                LabelTextSize = 35,
                LineAreaAlpha = 100,
                LineSize = 25,
                LineMode = LineMode.Spline,
                PointMode = PointMode.Circle,
                PointSize = 45,
                MaxValue = maxValue,
                MinValue = minValue
            };

            // Counts only the recent sessions, while TotalSessions counts every session passed in.
            LastNumberSessions = string.Format(_translationService.Translate("LastNumberSessions"), _recents.Count);
        }

        public void SelectTag()
        {
            SelectTagEvent?.Invoke(this, null);
        }
    }
}
