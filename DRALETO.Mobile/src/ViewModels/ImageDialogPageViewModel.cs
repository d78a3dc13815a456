/*
 * Backs the image dialog. On opening, it reads an image source string from the dialog parameters,
 * using an empty string when the key is missing, and closes through its command. ShowImage in
 * DraletoPageViewModel passes the source under the same key.
 */
using DRALETO.Mobile.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels
{
    public class ImageDialogPageViewModel : DraletoDialogPageViewModel
    {
        private string _imageSource;

        public string ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }

        public DelegateCommand CloseDialogCommand
        {
            // A new command is built on every read of the property.
            get { return new DelegateCommand(CloseDialog); }
        }

        public ImageDialogPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
        }

        private void CloseDialog()
        {
            Close();
        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // A value that is not a string becomes null through the "as" cast.
            ImageSource = parameters.ContainsKey(Parameters.ImageSource) ? parameters[Parameters.ImageSource] as string : string.Empty;
        }

        /// <summary>
        /// The key has to match the literal that ShowImage puts in its DialogParameters.
        /// </summary>
        public static class Parameters
        {
            public const string ImageSource = "ImageSource";
        }
    }
}
