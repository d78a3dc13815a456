/*
 * Holds one baby's kick figures for a count-results screen and acts as a selectable tag. The
 * constructor fills every display string from the given entry and from averages and recent
 * sessions looked up through the kick session service. SelectTagCommand raises SelectTagEvent so
 * the owner can react to the choice.
 */
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Logic;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRALETO.Mobile.ViewModels.Count
{
	public class ResultsBabyViewModel : BindableBase, ITagItem
	{

		/// <summary>
		/// Raised with null event args; the sender is this item.
		/// </summary>
		public event EventHandler SelectTagEvent;
		
		private bool _isSelected;
		public bool IsSelected
		{
			get { return _isSelected; }
			set { SetProperty(ref _isSelected, value); }
		}

		private string _tagTitle;
		public string TagTitle
		{
			get { return _tagTitle; }
			set { SetProperty(ref _tagTitle, value); }
		}

		private int _index;
		public int Index
		{
			get { return _index; }
			set { SetProperty(ref _index, value); }
		}

		private string _lastNumberSessions;
		public string LastNumberSessions
		{
			get { return _lastNumberSessions; }
			set { SetProperty(ref _lastNumberSessions, value); }
		}

		private string _averageTime;
		public string AverageTime
		{
			get { return _averageTime; }
			set { SetProperty(ref _averageTime, value); }
		}

		private string _totalTime;
		public string TotalTime
		{
			get { return _totalTime; }
			set { SetProperty(ref _totalTime, value); }
		}

		private string _averageMovementStrength;
		public string AverageMovementStrength
		{
			get { return _averageMovementStrength; }
			set { SetProperty(ref _averageMovementStrength, value); }
		}

		private string _movementStrength;
		public string MovementStrength
		{
			get { return _movementStrength; }
			set { SetProperty(ref _movementStrength, value); }
		}


		/// <summary>
		/// Can hold fewer entries than the session limit, because sessions without an entry for
		/// this baby are dropped.
		/// </summary>
		private IList<BabyKicksDto> _babyKicksList;
		public IList<BabyKicksDto> BabyKicksList
		{
			get { return _babyKicksList; }
			set { SetProperty(ref _babyKicksList, value); }
		}

		/// <summary>
		/// A new command is built on every read.
		/// </summary>
		public DelegateCommand SelectTagCommand
		{
			get { return new DelegateCommand(SelectTag); }
		}


		public ResultsBabyViewModel(KickSessionService kickSessionService, BabyKicksDto babyKicks, KickSessionDto kickSession)
		{

			TagTitle = babyKicks.BabyName;
			// BabyIndex also keys the average lookups and the recent-session filter below.
			Index = babyKicks.BabyIndex;
			IsSelected = false;

			TotalTime = babyKicks.TotalTime().ToFormatedTime();
			MovementStrength = babyKicks.Strength.ToString();
			// The service returns a tick count, which is turned into a TimeSpan before formatting.
			AverageTime = TimeSpan.FromTicks(kickSessionService.GetAverageTimeCountScreen(kickSession.PregnancyId, babyKicks.BabyIndex)).ToFormatedTime();
			// F1 keeps one decimal, so 2.333 becomes 2.3, using the decimal separator of the
			// current culture.
			AverageMovementStrength = kickSessionService.GetAverageMovementStrengthCountScreen(kickSession.PregnancyId, babyKicks.BabyIndex).ToString("F1");

			//get the last sessions
			IList<KickSessionDto> kickSessions = kickSessionService.GetRecentSessions(kickSession.PregnancyId);
			int maxItemsToShow = 3;

			// A current user id above zero raises the session count from 3 to 5.
			if (Settings.Authentication.CurrentUserId > 0)
			{
				maxItemsToShow = 5;
			}

			// Takes the first sessions in the order GetRecentSessions returns them, picks this
			// baby's entry from each that has one, then sorts those entries oldest first by insert
			// time.
			BabyKicksList = kickSessions.Take(maxItemsToShow).Select(rs => rs.BabyKicks.FirstOrDefault(bk => bk.BabyIndex == babyKicks.BabyIndex)).Where(k => k != null).OrderBy(k => k.InsertDateUtc).ToList();



		}



		private void SelectTag()
		{
			SelectTagEvent?.Invoke(this, null);
		}
	}
}
