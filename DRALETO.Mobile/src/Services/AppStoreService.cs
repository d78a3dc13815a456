/*
 * Holds the shared store-review logic, while platform subclasses supply PromptStoreReview and
 * OpenAppStore and use the public dialog, auth and translation services. ShowStoreReview and
 * DeclineStoreReview both set HasGivenReview, so after either one ShouldPromptForReview stays
 * false.
 */
using static DRALETO.Mobile.Application.Settings;
using Plugin.StoreReview;
using Prism.Services.Dialogs;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DRALETO.Mobile.Services
{
    public abstract class AppStoreService
    {
        public readonly IDialogService _dialogService;
        public readonly AuthService _authService;
        public readonly TranslationService _translationService;

        public abstract void PromptStoreReview();

        public abstract void OpenAppStore();

        public AppStoreService(
            IDialogService dialogService,
            AuthService authService,
            TranslationService translationService)
        {
            _dialogService = dialogService;
            _authService = authService;
            _translationService = translationService;
        }

        public async Task<bool> ShouldPromptForReview()
        {
            // Prompting needs at least 5 recent kick sessions, no earlier review or decline, and
            // no prompt on today's UTC date. For example, 5 sessions with the last prompt
            // yesterday gives true, and the same sessions with a prompt today gives false.
            return KickData.RecentKickSessions.Count >= 5 && !ApplicationStatus.HasGivenReview && ApplicationStatus.LastReviewPromptDate.Date != DateTime.UtcNow.Date;
        }

        public void ShowStoreReview()
        {
            ApplicationStatus.HasGivenReview = true;

            // On platforms other than Android and iOS no page opens, though HasGivenReview has
            // already been set.
            if (Device.RuntimePlatform == Device.Android)
            {
                CrossStoreReview.Current.OpenStoreReviewPage("org.norvavo.countthekicks");
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                CrossStoreReview.Current.OpenStoreReviewPage("YOUR_APPLE_APP_ID");
            }
        }

        public void DeclineStoreReview()
        {
            ApplicationStatus.HasGivenReview = true;
        }
    }
}
