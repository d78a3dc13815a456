/*
 * Keeps the side menu of the app's main shell and runs whatever the user taps in it. The menu list
 * is rebuilt from scratch at construction and again each time the drawer opens, because one title
 * depends on sign-in state and one entry depends on the developer-options setting. Tapping an
 * entry closes the drawer, clears the selection and then runs the entry's action. Most entries
 * navigate inside a fresh navigation page, and some first check sign-in at tap time. Share and
 * Donate call their services directly, with no navigation and no sign-in check.
 */
using DRALETO.Mobile.Services;
using DRALETO.Mobile.ViewModels.SideMenu;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Collections.Generic;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// The shell around every page after the first run: its side menu opens each part of the app
    /// in the detail. Pages that keep a user's data ask to sign in first.
    /// </summary>
    public class DraletoMasterDetailPageViewModel : DraletoPageViewModel
    {
        /// <summary>
        /// These three services are used only while building the menu: settings for the developer
        /// entry, social for sharing and website for donating.
        /// </summary>
        private readonly SettingsService _settingsService;
        private readonly SocialService _socialService;
        private readonly WebsiteService _websiteService;

        /// <summary>
        /// Always replaced by a whole new list and never changed in place, so the bound menu sees
        /// each rebuild through one property change.
        /// </summary>
        private IList<SideMenuItem> _menuItems;
        private SideMenuItem _selectedMenuItem;
        private bool _isPresented;

        public IList<SideMenuItem> MenuItems
        {
            get { return _menuItems; }
            set { SetProperty(ref _menuItems, value); }
        }

        public SideMenuItem SelectedMenuItem
        {
            get { return _selectedMenuItem; }
            set
            {
                // The selection is stored first so the list's highlight follows the tap before the
                // reset below clears it.
                SetProperty(ref _selectedMenuItem, value);
                // Null arrives from the reset at the next step or from the list clearing its own
                // selection; returning here stops that reset from recursing.
                if (value == null)
                {
                    return;
                }

                // The drawer is closed before the action runs, so the new detail page is not shown
                // under an open menu.
                IsPresented = false;
                // Clearing the selection lets the same entry fire again when it is tapped twice in
                // a row; `value` still holds the tapped item for the next line.
                SelectedMenuItem = null;
                value.Action();
            }
        }

        public bool IsPresented
        {
            get { return _isPresented; }
            set
            {
                // The menu is built each time it opens, so it follows sign-in and developer options.
                if (SetProperty(ref _isPresented, value) && value)
                {
                    BuildMenu();
                }
            }
        }

        public DraletoMasterDetailPageViewModel(INavigationService navigationService, IDialogService dialogService, AuthService authService, TranslationService translationService, PregnancyService pregnancyService,
            SettingsService settingsService, SocialService socialService, WebsiteService websiteService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService)
        {
            _settingsService = settingsService;
            _socialService = socialService;
            _websiteService = websiteService;

            // The menu is built once here so it is already filled before the drawer first opens.
            BuildMenu();
        }

        private void BuildMenu()
        {
            // The order of this list is the order of the menu. The Account/SignIn title is chosen
            // at build time, which is why the menu is rebuilt on every open.
            var items = new List<SideMenuItem>
            {
                Item("Home", "baby.png", "LandingPage"),
                Item("CountKicks", "kick.png", "LandingPage"),
                Item("MyPregnancies", "pregnancy.png", "PregnancyListPage", true),
                Item("KickSessionHistory", "kick.png", "KickSessionListPage", true),
                Item("Reminders", "reminder.png", "ReminderListPage", false, true),
                Item("Videos", "video_library.png", "VideoCategoryTypeListPage"),
                Item("Resources", "resource.png", "ResourceListPage"),
                Item("BabySaves", "star.png", "BabySaveStoryListPage"),
                Item("Partners", "partners_icon.png", "PartnerListPage", false, true),
                Item("Faq", "open_external.png", "FaqPage"),
                Item("Feedback", "open_external.png", "FeedbackPage"),
                Item("Preferences", "open_external.png", "PreferencesPage"),
                Item(_authService.IsLoggedIn() ? "Account" : "SignIn", "baby.png", "AccountPage"),
                Item("About", "open_external.png", "AboutPage", false, true),
                new SideMenuItem(_translationService.Translate("ShareApp"), "share_2.png", _socialService.ShareApp),
                new SideMenuItem(_translationService.Translate("Donate"), "open_external.png", _websiteService.OpenDonate)
            };

            // The developer entry is appended last and only when the setting is on, so it appears
            // after Donate.
            if (_settingsService.IsDevOptionsEnabled())
            {
                items.Add(Item("DevOptions", "open_external.png", "DevOptionsPage"));
            }

            MenuItems = items;
        }

        /// <summary>
        /// An entry that shows a page as the detail, asking to sign in first when the page needs
        /// an account.
        /// </summary>
        private SideMenuItem Item(string titleKey, string icon, string page, bool needsSignIn = false, bool showDivider = false)
        {
            // The sign-in check runs when the entry is tapped, not when it is built, so it uses
            // the sign-in state at that moment.
            return new SideMenuItem(_translationService.Translate(titleKey), icon, async () =>
            {
                if (needsSignIn && !_authService.IsLoggedIn())
                {
                    ShowAuthenticationDialog();
                }
                else
                {
                    // The page is wrapped in a new DraletoNavigationPage; for example,
                    // "PregnancyListPage" becomes "DraletoNavigationPage/PregnancyListPage".
                    await _navigationService.NavigateAsync($"DraletoNavigationPage/{page}");
                }
            }, showDivider);
        }
    }
}
