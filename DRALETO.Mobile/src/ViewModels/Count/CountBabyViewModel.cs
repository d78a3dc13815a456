/*
 * Keeps one baby's kick timestamps and derives Count, ElapsedTime and IsComplete from them. The
 * Count setter and Undo keep KickTimes and the count aligned: raising Count appends DateTime.Now
 * entries up to the new value, and Undo removes the last time before setting Count to the shorter
 * length. A real change of Count refreshes ElapsedTime and raises CountChanged. ToBabyKicks packs
 * the times as JSON into a BabyKicksDto.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Utilities;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRALETO.Mobile.ViewModels.Count
{
    /// <summary>
    /// One baby on the count page. Each rise of Count (a tap on the kick control) records a kick
    /// at the current time; undo drops the last one. CountChanged follows both.
    /// </summary>
    public class CountBabyViewModel : BindableBase, CountTagItem
    {
        /// <summary>
        /// IsComplete and the end point of ElapsedTime both switch on reaching this count.
        /// </summary>
        public const int KicksToCount = 10;

        private string _tagTitle;
        private bool _isSelected;
        private int _index;
        private int _count;
        private string _elapsedTime;

        public event EventHandler SelectTagEvent;

        public event EventHandler CountChanged;

        public string TagTitle
        {
            get => _tagTitle;
            set => SetProperty(ref _tagTitle, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public int Index
        {
            get => _index;
            set => SetProperty(ref _index, value);
        }

        public int Count
        {
            get => _count;
            set
            {
                // This loop only grows the list. Going from Count 3 to 5 appends two entries with
                // the same current time, and lowering Count removes nothing here.
                while (KickTimes.Count < value)
                {
                    KickTimes.Add(DateTime.Now);
                }

                // SetProperty returns false for an unchanged value, so setting the same Count
                // raises no CountChanged and leaves ElapsedTime alone.
                if (SetProperty(ref _count, value))
                {
                    UpdateElapsedTime();
                    CountChanged?.Invoke(this, null);
                }
            }
        }

        public string ElapsedTime
        {
            get => _elapsedTime;
            set => SetProperty(ref _elapsedTime, value);
        }

        public bool IsComplete => Count >= KicksToCount;

        public Guid BabyId { get; }

        public List<DateTime> KickTimes { get; } = new List<DateTime>();

        public DelegateCommand SelectTagCommand => new DelegateCommand(() => SelectTagEvent?.Invoke(this, null));

        public DelegateCommand UndoCommand => new DelegateCommand(Undo);

        public CountBabyViewModel(int index, string name, Guid babyId, IEnumerable<DateTime> kickTimes = null)
        {
            Index = index;
            TagTitle = name;
            BabyId = babyId;
            KickTimes.AddRange(kickTimes ?? Enumerable.Empty<DateTime>());
            // Assigning the backing field skips the setter, so restoring saved kicks neither
            // appends times nor raises CountChanged.
            _count = KickTimes.Count;
            UpdateElapsedTime();
        }

        public void Undo()
        {
            if (KickTimes.Any())
            {
                KickTimes.RemoveAt(KickTimes.Count - 1);
                // Count is set from the already trimmed list, so the setter's loop adds nothing;
                // only the elapsed-time update and CountChanged run.
                Count = KickTimes.Count;
            }
        }

        /// <summary>
        /// Time from the first kick to now, or to the last kick once all are counted.
        /// </summary>
        public void UpdateElapsedTime()
        {
            // With no kicks the span is zero. Example: first kick 10:00, now 10:03 with 4 kicks
            // gives 3 minutes. With all 10 counted and the last at 10:07, it stays 7 minutes
            // however late this runs.
            ElapsedTime = (KickTimes.Any() ? (IsComplete ? KickTimes.Last() : DateTime.Now) - KickTimes.First() : TimeSpan.Zero).ToFormatedTime();
        }

        public BabyKicksDto ToBabyKicks(int userId)
        {
            // KickTimes is stored as a JSON array, with StartTime and EndTime as its first and
            // last entries, or default(DateTime) when it is empty. InsertDateUtc is UTC, while the
            // kick times are local DateTime.Now values.
            return new BabyKicksDto
            {
                BabyIndex = Index,
                BabyName = TagTitle,
                BabyId = BabyId,
                UserId = userId,
                KickTimesJson = JsonConvert.SerializeObject(KickTimes),
                StartTime = KickTimes.FirstOrDefault(),
                EndTime = KickTimes.LastOrDefault(),
                InsertDateUtc = DateTime.UtcNow
            };
        }
    }
}
