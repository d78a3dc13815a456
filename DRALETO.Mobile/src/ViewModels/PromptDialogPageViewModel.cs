/*
 * Reads the question's texts, both answers' actions and the cancel options from the dialog
 * parameters when the dialog opens. All three buttons go through CloseAndRun, which closes the
 * dialog before running the chosen action. The cancel button's text and action depend on
 * HasAdditionalCancel.
 */
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using Xamarin.Forms;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Dialog asking a question with a positive and a negative answer. Without an additional
    /// cancel the cancel button is the negative answer; with it, the negative button runs the
    /// negative action and cancel only closes.
    /// </summary>
    public class PromptDialogPageViewModel : DraletoDialogPageViewModel
    {
        private string _title;
        private string _message;
        private string _positiveText;
        private string _negativeText;
        private string _cancelText;
        /// <summary>
        /// Only read from the parameters and exposed to the view; none of the commands here consult
        /// it.
        /// </summary>
        private bool _canCancel;
        private bool _hasAdditionalCancel;

        /// <summary>
        /// Either action may be null, and its button then only closes the dialog.
        /// </summary>
        private Action _positiveAction;
        private Action _negativeAction;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        public string PositiveText
        {
            get { return _positiveText; }
            set { SetProperty(ref _positiveText, value); }
        }

        public string NegativeText
        {
            get { return _negativeText; }
            set { SetProperty(ref _negativeText, value); }
        }

        public string CancelText
        {
            get { return _cancelText; }
            set { SetProperty(ref _cancelText, value); }
        }

        public bool CanCancel
        {
            get { return _canCancel; }
            set { SetProperty(ref _canCancel, value); }
        }

        public bool HasAdditionalCancel
        {
            get { return _hasAdditionalCancel; }
            set { SetProperty(ref _hasAdditionalCancel, value); }
        }

        public DelegateCommand PositiveCommand => new DelegateCommand(() => CloseAndRun(_positiveAction));

        public DelegateCommand NegativeCommand => new DelegateCommand(() => CloseAndRun(_negativeAction));

        /// <summary>
        /// Example: with HasAdditionalCancel false, cancel runs the negative action just like the
        /// negative button; with it true, cancel passes null and only closes.
        /// </summary>
        public DelegateCommand CancelCommand => new DelegateCommand(() => CloseAndRun(HasAdditionalCancel ? null : _negativeAction));

        public PromptDialogPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }

        /// <summary>
        /// The dialog closes first; the action is posted to the UI thread so it may navigate or
        /// open another dialog.
        /// </summary>
        private void CloseAndRun(Action action)
        {
            // Closing first lets an action open another dialog without this one still being on
            // screen.
            Close();

            Device.BeginInvokeOnMainThread(() =>
            {
                action?.Invoke();
            });
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            Title = parameters.GetValue<string>("Title");
            Message = parameters.GetValue<string>("Message");
            PositiveText = parameters.GetValue<string>(Parameters.PositiveText);
            NegativeText = parameters.GetValue<string>(Parameters.NegativeText);
            _positiveAction = parameters.GetValue<Action>(Parameters.PositiveAction);
            _negativeAction = parameters.GetValue<Action>(Parameters.NegativeAction);
            // A missing flag reads as false, which gives the two-button form with cancel acting as
            // the negative answer.
            CanCancel = parameters.GetValue<bool>("CanCancel");
            HasAdditionalCancel = parameters.GetValue<bool>("HasAdditionalCancel");

            // With no additional cancel, the cancel button shows the negative text because it
            // gives the negative answer; otherwise it gets the translated "Cancel".
            CancelText = HasAdditionalCancel ? _translationService.Translate("Cancel") : NegativeText;
        }

        /// <summary>
        /// Keys of the dialog parameters that ShowPrompt and the store review prompt pass.
        /// </summary>
        public static class Parameters
        {
            /// <summary>
            /// Title, Message, CanCancel and HasAdditionalCancel are read with literal keys in
            /// OnDialogOpened and have no constant here.
            /// </summary>
            public const string PositiveText = "PositiveText";
            public const string NegativeText = "NegativeText";
            public const string PositiveAction = "PositiveAction";
            public const string NegativeAction = "NegativeAction";
        }
    }
}
