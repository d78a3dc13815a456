/*
 * Backs the message dialog opened by ShowMessage. OnDialogOpened copies the title, message, button
 * text and an optional finished action out of the dialog parameters; CloseDialog closes the dialog
 * and then runs that action. Missing text keys give empty strings, and a blank button text is
 * replaced with the translated "OK".
 */
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using Xamarin.Forms;

namespace DRALETO.Mobile.ViewModels
{
    public class MessageDialogPageViewModel : DraletoDialogPageViewModel
    {
        private string _title;
        private string _message;
        private string _buttonText;

        /// <summary>
        /// Set only in OnDialogOpened; when null, closing runs nothing extra.
        /// </summary>
        private Action _action;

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

        public string ButtonText
        {
            get { return _buttonText; }
            set { SetProperty(ref _buttonText, value); }
        }

        public DelegateCommand CloseDialogCommand
        {
            get { return new DelegateCommand(CloseDialog); }
        }

        public MessageDialogPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }

        public void CloseDialog()
        {
            Close();

            // The action is queued on the main thread, so it runs after CloseDialog returns, for
            // example the landing-page navigation from DisableDevOptions.
            Device.BeginInvokeOnMainThread(() =>
            {
                _action?.Invoke();
            });
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // A value under a key that is not a string becomes null through the "as" cast.
            Title = parameters.ContainsKey(Parameters.Title) ? parameters[Parameters.Title] as string : string.Empty;

            Message = parameters.ContainsKey(Parameters.Message) ? parameters[Parameters.Message] as string : string.Empty;

            ButtonText = parameters.ContainsKey(Parameters.ButtonText) ? parameters[Parameters.ButtonText] as string : string.Empty;

            // A null, empty or whitespace text, such as the null that LoginComplete passes,
            // becomes the translated "OK".
            ButtonText = string.IsNullOrWhiteSpace(ButtonText) ? _translationService.Translate("OK") : ButtonText;

            // Only a plain Action is accepted; any other delegate type, such as Action<string>,
            // becomes null and nothing runs on close.
            _action = parameters.ContainsKey(Parameters.FinishedAction) ? parameters[Parameters.FinishedAction] as Action : null;
        }

        /// <summary>
        /// These keys must match the literal strings ShowMessage passes in DraletoPageViewModel.
        /// </summary>
        public static class Parameters
        {
            public const string Title = "Title";
            public const string Message = "Message";
            public const string ButtonText = "ButtonText";
            public const string FinishedAction = "FinishedAction";
        }
    }
}
