/*
 * Display model for one kick in a session: its running number, and its time as a long time string,
 * with a missing time shown as an empty string.
 */
using System;
using Prism.Mvvm;

namespace DRALETO.Mobile.ViewModels
{
    public class KickViewModel : BindableBase
    {
        private int _kickNumber;
        private string _timestamp;

        public int KickNumber
        {
            get => _kickNumber;
            set => SetProperty(ref _kickNumber, value);
        }

        public string Timestamp
        {
            get => _timestamp;
            set => SetProperty(ref _timestamp, value);
        }

        public KickViewModel(DateTime? timestamp, int kickNumber)
        {
            Timestamp = timestamp?.ToLongTimeString() ?? string.Empty;
            KickNumber = kickNumber;
        }
    }
}
