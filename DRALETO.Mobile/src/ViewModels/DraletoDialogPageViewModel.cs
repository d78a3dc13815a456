using DRALETO.Mobile.Services;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// Base view model for dialogs. Close raises RequestClose so the dialog service removes the
    /// dialog; a view shown by navigation instead (a page or a popup) is closed by going back.
    /// </summary>
    public class DraletoDialogPageViewModel : DraletoPageViewModel, IDialogAware
    {
        public event Action<IDialogParameters> RequestClose;

        public DraletoDialogPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, KickSessionService kickSessionService = null)
            : base(navigationService, dialogService, authService, translationService, pregnancyService, kickSessionService)
        {
        }

        public virtual bool CanCloseDialog()
        {
            return true;
        }

        public virtual void OnDialogClosed()
        {
        }

        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
        }

        protected void Close(IDialogParameters parameters = null)
        {
            if (RequestClose != null)
            {
                RequestClose(parameters ?? new DialogParameters());
            }
            else
            {
                _navigationService.GoBackAsync();
            }
        }
    }
}
