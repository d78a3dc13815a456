/*
 * Holds one baby's entry in the pregnancy form: a required name field, its zero-based position, an
 * optional existing baby id and a translated display label. The label is built from a numbered
 * format string using Index + 1, and SetLabels switches it to a plain label when the form has only
 * one baby. Validate checks only the name.
 */
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using Prism.AppModel;
using System;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    public class AddBabyViewModel : Prism.Mvvm.BindableBase
    {
        #region Fields

        private TranslationService _translationService;

        #endregion fields

        #region Constructor

        /// <summary>
        /// index is the zero-based position in the form; the label shows index + 1, so index 0 puts
        /// 1 into the format string. babyId is null for an entry with no stored baby.
        /// </summary>
        public AddBabyViewModel(TranslationService translationService, int index, string name, Guid? babyId)
        {
            _translationService = translationService;

            Name = new ValidatableObject<string>();
            Name.AddValidation(new IsRequiredValidation<string>(translationService));
            Name.Value = name;

            Index = index;

            BabyId = babyId;

            BabyNameLabel = string.Format(_translationService.Translate("BabyNumberName"), index + 1);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Starts as Loading; EditPregnancyPageViewModel overwrites it with its own page state
        /// whenever it assigns the baby list or changes state.
        /// </summary>
        protected LayoutState _currentState = LayoutState.Loading;
        public LayoutState CurrentState { get => _currentState; set => SetProperty(ref _currentState, value); }

        public ValidatableObject<string> _name;
        public ValidatableObject<string> Name { get => _name; set => SetProperty(ref _name, value); }

        private string _babyNameLabel;
        public string BabyNameLabel { get => _babyNameLabel; set => SetProperty(ref _babyNameLabel, value); }

        private int _index;
        public int Index { get => _index; set => SetProperty(ref _index, value); }

        private Guid? _babyId;
        public Guid? BabyId { get => _babyId; set => SetProperty(ref _babyId, value); }

        #endregion Properties

        /// <summary>
        /// totalCount of 1 gives the unnumbered label; any other count gives a numbered one, e.g.
        /// Index 1 in a list of two shows 2.
        /// </summary>
        public void SetLabels(int totalCount)
        {
            if(totalCount == 1)
            {
                BabyNameLabel = _translationService.Translate("BabyName");
            }
            else
            {
                BabyNameLabel = string.Format(_translationService.Translate("BabyNumberName"), Index + 1);
            }
        }

        public bool Validate()
        {
            // Only need name to validate for whole baby
            return Name.Validate();
        }
    }
}
