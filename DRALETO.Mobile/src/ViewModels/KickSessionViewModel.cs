/*
 * Holds one row of the kick session list, built from a session record and the number the list
 * assigns it, and relays a tap to the list page through an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Models;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using DRALETO.Mobile.ViewModels.Count;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;

namespace DRALETO.Mobile.ViewModels
{
    public class KickSessionViewModel : BaseListViewElement
    {
        /// <summary>
        /// The record as received, handed on when the breakdown page is opened.
        /// </summary>
        public KickSessionDto KickSession;

        private int _index;
        private string _date;
        private string _time;
        private string _totalTime;
        private bool _isComplete;
        private bool _hasNotes;

        public event EventHandler OpenKickSessionEvent;

        public int Index
        {
            get => _index;
            set => SetProperty(ref _index, value);
        }

        public string Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }

        public string Time
        {
            get => _time;
            set => SetProperty(ref _time, value);
        }

        public string TotalTime
        {
            get => _totalTime;
            set => SetProperty(ref _totalTime, value);
        }

        public bool IsComplete
        {
            get => _isComplete;
            set => SetProperty(ref _isComplete, value);
        }

        public bool HasNotes
        {
            get => _hasNotes;
            set => SetProperty(ref _hasNotes, value);
        }

        public DelegateCommand OpenKickSessionCommand => new DelegateCommand(OpenKickSession);

        public KickSessionViewModel(KickSessionDto session, int index)
        {
            KickSession = session;
            Index = index;

            // Date and time of the session in the device's local zone, using the culture's short
            // formats, joined with a comma.
            Date = session.SessionTime.ToLocalTime().ToShortDateString() + ", " + session.SessionTime.ToLocalTime().ToShortTimeString();
            // A session is complete only when every baby's kick list, stored as JSON timestamps,
            // has at least the count page's target number of kicks. One baby short of it marks the
            // whole session incomplete. A session with no baby records counts as complete because
            // All is true on an empty sequence.
            IsComplete = session.BabyKicks.All(x => JsonConvert.DeserializeObject<List<DateTime>>(x.KickTimesJson).Count >= CountBabyViewModel.KicksToCount);
            HasNotes = !string.IsNullOrEmpty(session.Notes);
        }

        private void OpenKickSession()
        {
            // No event data is passed, and the list page's handler ignores both arguments.
            OpenKickSessionEvent?.Invoke(this, null);
        }
    }
}
