/*
 * Wraps one answer option of a survey question for binding. It copies its fields from the template
 * option and raises events when its selection or its free text changes. The question page
 * subscribes to both events, to keep only one option selected and to recompute whether the user
 * may continue. The text box is shown only for an option that both allows user text and is
 * selected.
 */
using System;
using Prism.Mvvm;
using DRALETO.DTO.DatabaseDtos;

namespace DRALETO.Mobile.ViewModels
{
    public class SurveyQuestionOptionViewModel : BindableBase
    {
        public event EventHandler OptionSelectedEvent;
        public event EventHandler UserTextUpdatedEvent;

        private Guid _id;
        private string _optionText;
        private int _index;
        private bool _allowUserText;
        private Guid? _nextQuestionId;
        private int _severity;
        private bool _isSelected;
        private string _userEnteredText;
        private bool _shouldShowTextBox;

        public Guid Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string OptionText
        {
            get => _optionText;
            set => SetProperty(ref _optionText, value);
        }

        public int Index
        {
            get => _index;
            set => SetProperty(ref _index, value);
        }

        public bool AllowUserText
        {
            get => _allowUserText;
            set => SetProperty(ref _allowUserText, value);
        }

        public Guid? NextQuestionId
        {
            get => _nextQuestionId;
            set => SetProperty(ref _nextQuestionId, value);
        }

        public int Severity
        {
            get => _severity;
            set => SetProperty(ref _severity, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // OptionSelected runs after every assignment, even when the value is unchanged, so
                // listeners hear of each set.
                SetProperty(ref _isSelected, value);
                OptionSelected();
            }
        }

        public string UserEnteredText
        {
            get => _userEnteredText;
            set
            {
                // As with IsSelected, every assignment raises the text event, changed or not.
                SetProperty(ref _userEnteredText, value);
                TextUpdated();
            }
        }
        
        public bool ShouldShowTextBox
        {
            get => _shouldShowTextBox;
            set => SetProperty(ref _shouldShowTextBox, value);
        }
        
        /// <summary>
        /// Index takes the option's Order. The question page compares Index values to tell options
        /// apart when deselecting them.
        /// </summary>
        public SurveyQuestionOptionViewModel(SurveyTemplateQuestionOptionDto option)
        {
            Id = option.Id;
            OptionText = option.Text;
            Index = option.Order;
            AllowUserText = option.AllowUserText;
            NextQuestionId = option.NextQuestionId;
            Severity = option.Severity;
        }

        public void OptionSelected()
        {
            ShouldShowTextBox = AllowUserText && IsSelected;
            // Both events pass null as their event args, so listeners work from the sender or a
            // captured view model.
            OptionSelectedEvent?.Invoke(this, null);
        }

        public void TextUpdated()
        {
            UserTextUpdatedEvent?.Invoke(this, null);
        }
    }
}
