/*
 * Backs one multiple-choice onboarding question: it wraps each option DTO in a view model,
 * restores a previous response and adds a required rule when the question demands one. Setting
 * Option keeps SelectedOption.Value in step and shows a free-text entry when the chosen option
 * allows it. Validate needs a selection and, for a free-text option, non-empty text.
 * GetResponseDto packs the selection and text with the current user id.
 */
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Services;
using DRALETO.Mobile.Validation;
using DRALETO.Mobile.Validation.Rules;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DRALETO.DTO;

namespace DRALETO.Mobile.ViewModels
{
    public class MultipleChoiceOnboardingQuestionViewModel : BaseOnboardingQuestionViewModel
    {
        /// <summary>
        /// Options keep the order of the question's option list; Order is copied but not used for
        /// sorting. SelectedOption must exist before Option is set, because the Option setter
        /// writes SelectedOption.Value.
        /// </summary>
        public MultipleChoiceOnboardingQuestionViewModel(OnboardingQuestionDto question, OnboardingQuestionResponseDto response, TranslationService translationService) : base(question, translationService)
        {
            var options = new ObservableCollection<OnboardingQuestionOptionViewModel>();
            foreach (var option in question.OnboardingQuestionOptions)
            {
                var optionVm = new OnboardingQuestionOptionViewModel(option);

                options.Add(optionVm);
            }

            Options = options;

            SelectedOption = new ValidatableObject<OnboardingQuestionOptionViewModel>();

            if (response != null)
            {
                // The previous answer is matched by option id; if no option matches, Option stays
                // null and the free-text entry stays hidden.
                Option = Options.FirstOrDefault(o => o.Value == response.OnboardingQuestionOptionId);
                UserText = response.UserText;
                SelectedOption.Value = Option;
            }

            // The rule is added only after any restored value has been set.
            if (question.IsRequired)
            {
                SelectedOption.AddValidation(new IsRequiredValidation<OnboardingQuestionOptionViewModel>(_translationService));
            }
        }

        private bool _allowUserEntry;
        public bool AllowUserEntry
        {
            get => _allowUserEntry;
            set => SetProperty(ref _allowUserEntry, value);
        }

        private bool _showUserEntry;
        public bool ShowUserEntry
        {
            get => _showUserEntry;
            set => SetProperty(ref _showUserEntry, value);
        }

        private ObservableCollection<OnboardingQuestionOptionViewModel> _options;
        public ObservableCollection<OnboardingQuestionOptionViewModel> Options
        {
            get => _options;
            set => SetProperty(ref _options, value);
        }

        private OnboardingQuestionOptionViewModel _option;
        /// <summary>
        /// Picking an option copies it into the validated SelectedOption and shows the text entry
        /// only for options with AllowFreeText; clearing it to null hides the entry.
        /// </summary>
        public OnboardingQuestionOptionViewModel Option
        {
            get => _option;
            set
            {
                SetProperty(ref _option, value);

                SelectedOption.Value = value;
                ShowUserEntry = _option?.AllowFreeText ?? false;
            }
        }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get => _selectedIndex;
            set => SetProperty(ref _selectedIndex, value);
        }

        private ValidatableObject<OnboardingQuestionOptionViewModel> _selectedOption;

        /// <summary>
        /// ShowUserEntry is recomputed here only when the whole object is replaced; changes to its
        /// Value arrive through the Option setter.
        /// </summary>
        public ValidatableObject<OnboardingQuestionOptionViewModel> SelectedOption 
        {
            get => _selectedOption;
            set 
            { 
                SetProperty(ref _selectedOption, value);

                ShowUserEntry = _selectedOption?.Value?.AllowFreeText ?? false;
            }
        }

        private string _userText;
        public string UserText
        {
            get => _userText;
            set => SetProperty(ref _userText, value);
        }

        /// <summary>
        /// OnboardingQuestionOptionId is null when nothing is selected; UserText is sent as
        /// entered, even for an option without free text.
        /// </summary>
        public override OnboardingQuestionResponseDto GetResponseDto()
        {
            return new OnboardingQuestionResponseDto
            {
                OnboardingQuestionId = _onboardingQuestionDto.Id,
                OnboardingQuestionOptionId = SelectedOption?.Value?.Value,
                UserText = UserText,
                UserId = Application.Settings.Authentication.CurrentUserId
            };
        }

        /// <summary>
        /// Questions that are not required pass without running any rule. Example: a free-text
        /// option selected with empty UserText gives isValid true and userTextValid false, so the
        /// error is put on SelectedOption and the method returns false.
        /// </summary>
        public override bool Validate()
        {
            if (Required)
            {
                var isValid = SelectedOption.Validate();
                var userTextValid = SelectedOption?.Value?.AllowFreeText == true ? !string.IsNullOrEmpty(UserText) : true;

                if (!userTextValid)
                {
                    SelectedOption.Invalidate(_translationService.Translate("FieldIsRequired"));
                }

                return isValid && userTextValid;
            }
            return true;
        }
    }

    /// <summary>
    /// Copies one option DTO into bindable properties; Value holds the option's id, which responses
    /// use to refer to it.
    /// </summary>
    public class OnboardingQuestionOptionViewModel : Prism.Mvvm.BindableBase
    {
        private Guid _value;
        public Guid Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        private int _order;
        public int Order
        {
            get => _order;
            set => SetProperty(ref _order, value);
        }

        private bool _allowFreeText;
        public bool AllowFreeText
        {
            get => _allowFreeText;
            set => SetProperty(ref _allowFreeText, value);
        }

        private string _display;
        public string Display
        {
            get => _display;
            set => SetProperty(ref _display, value);
        }

        private OnboardingQuestionOptionDto _option;

        public OnboardingQuestionOptionViewModel(OnboardingQuestionOptionDto option)
        {
            _option = option;
            Value = option.Id;
            Order = option.Order;
            AllowFreeText = option.AllowUserText;
            Display = option.Text;
        }

        /// <summary>
        /// Controls that render items through ToString show the option text.
        /// </summary>
        public override string ToString()
        {
            return Display;
        }
    }
}
