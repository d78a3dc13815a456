/*
 * Each time the page is shown, it rechecks sign-in. It then either hands off to the authentication
 * dialog or rebuilds the menu and reads the user id from settings. Deleting goes through a
 * confirmation prompt, then UserService, then sign-out. A failed delete restores the layout and
 * shows the server's message.
 */
using DRALETO.Mobile.Application;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Models;
using DRALETO.Mobile.Services;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.UI.Views;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// The signed-in user's account: contact info, password, sign out and deleting the account.
    /// Without a signed-in user it opens the sign-in choice instead.
    /// </summary>
    public class AccountPageViewModel : DraletoPageViewModel, INavigationAware
    {
        private readonly UserService _userService;
        private IList<MenuItem> _menuItems;
        private int _userId;

        public IList<MenuItem> MenuItems
        {
            get => _menuItems;
            set => SetProperty(ref _menuItems, value);
        }

        public int UserId
        {
            get => _userId;
            set => SetProperty(ref _userId, value);
        }

        /// <summary>
        /// Computed on every read, so it raises no change notification by itself.
        /// </summary>
        public bool IsLoggedIn => _authService.IsLoggedIn();

        public AccountPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService, UserService userService) : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _userService = userService;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Raised first so the view picks up a sign-in or sign-out that happened since the page
            // was last shown.
            RaisePropertyChanged(nameof(IsLoggedIn));
            if (!IsLoggedIn)
            {
                // Returns before the menu and user id are set, so they keep whatever an earlier
                // visit left.
                ShowAuthenticationDialog();
                return;
            }

            // Rebuilt on every visit, so the texts follow the current translation. Each entry gets
            // its translated title and description, an icon file and its action.
            var items = new List<MenuItem>
            {
                new MenuItem(_translationService.Translate("ContactInfo"), _translationService.Translate("ContactInfoDescription"), "edit.png", () => _navigationService.NavigateAsync("ContactInfoPage")),
                new MenuItem(_translationService.Translate("ChangePassword"), _translationService.Translate("ChangePasswordDescription"), "edit.png", () => _navigationService.NavigateAsync("ChangePasswordPage")),
                new MenuItem(_translationService.Translate("SignOut"), _translationService.Translate("SignOutDescription"), "back.png", _authService.SignOut),
                new MenuItem(_translationService.Translate("DeleteAccount"), _translationService.Translate("DeleteAccountDescription"), "delete.png", Delete)
            };
            // Called after all four items are in and before the list is published.
            items.SetFirstAndLastElements();
            MenuItems = items;
            UserId = Settings.Authentication.CurrentUserId;
            // Leaves the loading layout and shows the content.
            CurrentState = LayoutState.None;
        }

        private void Delete()
        {
            // ConfirmDelete is handed to the prompt alongside the Delete and Cancel texts; nothing
            // is deleted until it runs.
            ShowPrompt(
                _translationService.Translate("AreYouSure"),
                _translationService.Translate("DeleteAccountMessage"),
                _translationService.Translate("Delete"),
                _translationService.Translate("Cancel"),
                ConfirmDelete);
        }

        /// <summary>
        /// Once the server has forgotten the account the user is signed out, which goes home.
        /// </summary>
        private async void ConfirmDelete()
        {
            // Set before the server call and cleared again only on failure.
            CurrentState = LayoutState.Loading;
            var result = await _userService.DeleteCurrentUsersAccount();
            if (result.WasSuccessful)
            {
                _authService.SignOut();
            }
            else
            {
                // Clears the loading layout so the user can try again after reading the message.
                CurrentState = LayoutState.None;
                ShowMessage(_translationService.Translate("ErrorTitle"), result.Message);
            }
        }
    }
}
