/*
 * Holds the display values for one row of a pregnancy picker built from PregnancyStatsDto. A null
 * pregnancy makes a "not listed" row with Number "?" and no Pregnancy. Otherwise the row shows a
 * name built from the baby names, the due date, the list number and a twins flag.
 * SelectPregnancyCommand raises Selected with the row as sender.
 */
using System;
using System.Linq;
using DRALETO.DTO;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Extensions.Dto;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using Prism.Commands;

namespace DRALETO.Mobile.ViewModels
{
    public class SelectPregnancyViewCellViewModel : BaseListViewElement
    {
        private string _pregnancyName;
        private string _dateMessage;
        private bool _isTwins;
        private bool _isAdd;
        private string _number;

        /// <summary>
        /// A new DelegateCommand is created on every read of this property.
        /// </summary>
        public DelegateCommand SelectPregnancyCommand => new DelegateCommand(SelectPregnancy);

        public string PregnancyName
        {
            get => _pregnancyName;
            set => SetProperty(ref _pregnancyName, value);
        }

        public string DateMessage
        {
            get => _dateMessage;
            set => SetProperty(ref _dateMessage, value);
        }

        public bool IsTwins
        {
            get => _isTwins;
            set => SetProperty(ref _isTwins, value);
        }

        public bool IsAdd
        {
            get => _isAdd;
            set => SetProperty(ref _isAdd, value);
        }

        public string Number
        {
            get => _number;
            set => SetProperty(ref _number, value);
        }

        public PregnancyStatsDto Pregnancy { get; set; }
        public event EventHandler Selected;

        public SelectPregnancyViewCellViewModel(TranslationService translationService, PregnancyStatsDto pregnancy, int number)
        {
            if (pregnancy == null)
            {
                PregnancyName = translationService.Translate("NotListed");
                DateMessage = translationService.Translate("NoneOfThese");
                Number = "?";
            }
            else
            {
                Pregnancy = pregnancy;
                // The name is built from the babies' names the same way as the title on the
                // pregnancy detail page.
                PregnancyName = PregnancyHelper.GetName(translationService, pregnancy.BabyStats.Select(b => b.BabyName).ToList());
                // The due date is shown whether or not the pregnancy has finished.
                DateMessage = string.Format(translationService.Translate("DueOn"),
                    pregnancy.DueDateUtc.ToShortDateString());
                // True only for exactly two babies, so three babies give false.
                IsTwins = pregnancy.BabyStats.Count == 2;
                Number = number.ToString();
            }
        }

        private void SelectPregnancy()
        {
            Selected?.Invoke(this, null);
        }
    }
}
