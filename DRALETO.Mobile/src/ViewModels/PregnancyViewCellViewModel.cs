/*
 * Holds the display values for one row of the pregnancy list, in one of two forms chosen by
 * whether a pregnancy is given. A null pregnancy makes the "add new" row, with IsAdd set, an empty
 * Number and no Pregnancy. Otherwise the row shows the pregnancy's name, its list number, whether
 * it is active and either its due date or its finish date. OpenPregnancyCommand raises Open, and
 * the subscriber decides where to go.
 */
using System;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Extensions.Dto;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Utilities;
using Prism.Commands;
using Prism.Mvvm;

namespace DRALETO.Mobile.ViewModels
{
    public class PregnancyViewCellViewModel : BaseListViewElement
    {
        private string _pregnancyName;
        private string _dateMessage;
        private string _number;

        private bool _isActive;
        private bool _isAdd;
        /// <summary>
        /// A new DelegateCommand is created on every read of this property.
        /// </summary>
        public DelegateCommand OpenPregnancyCommand => new DelegateCommand(OpenPregnancy);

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

        public string Number
        {
            get => _number; set => SetProperty(ref _number, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public bool IsAdd
        {
            get => _isAdd;
            set => SetProperty(ref _isAdd, value);
        }

        public PregnancyDto Pregnancy { get; set; }
        public event EventHandler Open;

        public PregnancyViewCellViewModel(TranslationService translationService, PregnancyDto pregnancy, int number)
        {
            if (pregnancy == null)
            {
                PregnancyName = translationService.Translate("AddNew");
                DateMessage = translationService.Translate("AddPregnancyMessage");
                IsAdd = true;
                Number = "";
            }
            else
            {
                Pregnancy = pregnancy;
                PregnancyName = pregnancy?.GetName(translationService);
                // A pregnancy counts as active while FinishedDateUtc has no value.
                IsActive = !(pregnancy?.FinishedDateUtc.HasValue ?? true);
                Number = number.ToString();

                // Active rows show the due date and finished rows show the finish date.
                // FinishedDateUtc.Value is read only when IsActive is false, which means the date
                // has a value.
                if (IsActive)
                {
                    DateMessage = string.Format(translationService.Translate("DueOn"),
                        pregnancy.DueDateUtc.ToShortDateString());
                }
                else
                {
                    DateMessage = string.Format(translationService.Translate("FinishedOn"),
                        pregnancy.FinishedDateUtc.Value.ToShortDateString());
                }
            }
        }

        private void OpenPregnancy()
        {
            Open?.Invoke(this, null);
        }
    }
}
