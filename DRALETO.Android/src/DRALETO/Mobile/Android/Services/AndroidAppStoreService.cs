/*
 * Android side of the store-review flow. PromptStoreReview shows a translated two-button prompt
 * dialog through the Prism dialog service, wiring its buttons to the inherited ShowStoreReview and
 * DeclineStoreReview actions, and then stores the time of the prompt in the application status
 * settings. OpenAppStore opens the app's store listing page.
 */
using DRALETO.Mobile.Services;
using Plugin.StoreReview;
using System;
using Xamarin.Essentials;

namespace DRALETO.Mobile.Android.Services
{
    public class AndroidAppStoreService : AppStoreService
    {
        public AndroidAppStoreService(
            AuthService authService,
            Prism.Services.Dialogs.IDialogService dialogService,
            TranslationService translationService) : base(dialogService, authService, translationService)
        {
        }

        public override void PromptStoreReview()
        {
            Prism.Services.Dialogs.DialogParameters param = new Prism.Services.Dialogs.DialogParameters();
            param.Add("Title", _translationService.Translate("WhatDoYouThink"));
            param.Add("Message", _translationService.Translate("AppStoreReviewMessage"));
            param.Add(ViewModels.PromptDialogPageViewModel.Parameters.PositiveText, _translationService.Translate("LetsDoIt"));
            param.Add(ViewModels.PromptDialogPageViewModel.Parameters.NegativeText, _translationService.Translate("MaybeLater"));
            // The dialog page runs these delegates when a button is pressed, so this class is not
            // called back by name.
            param.Add(ViewModels.PromptDialogPageViewModel.Parameters.PositiveAction, new Action(ShowStoreReview));
            param.Add(ViewModels.PromptDialogPageViewModel.Parameters.NegativeAction, new Action(DeclineStoreReview));
            _dialogService.ShowDialog("PromptDialogPage", param);

            // Stored in UTC as soon as the dialog is requested, whichever button the user picks
            // later.
            Application.Settings.ApplicationStatus.LastReviewPromptDate = DateTime.UtcNow;
        }

        public override void OpenAppStore()
        {
            // The listing is addressed by package id; the launcher task is not awaited, so the
            // method returns before the page opens.
            Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=org.norvavo.countthekicks"));
        }
    }
}
