/*
 * Drives the detail page of one pregnancy. InitializeAsync takes the PregnancyId from navigation,
 * and LoadPregnancy fetches the stats, builds the title and rebuilds the menu. The menu is built
 * again after back navigation, after finishing and after reactivating. Each menu action either
 * navigates to the edit or history page with the loaded stats, or asks for confirmation through
 * ShowPrompt before calling the pregnancy service. Finishing may open a modal survey whose success
 * action returns to the landing page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRALETO.DTO;
using DRALETO.DTO.Constants;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using DRALETO.Mobile.Models;
using DRALETO.Mobile.Services;
using Xamarin.Essentials;
using Plugin.Settings;
using FFImageLoading;
using Xamarin.CommunityToolkit.UI.Views;
using DRALETO.Mobile.Application;
using System.Runtime.CompilerServices;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Utilities;

namespace DRALETO.Mobile.ViewModels
{
    public class PregnancyInfoPageViewModel : DraletoPageViewModel, IInitializeAsync, INavigatedAware
    {
        private readonly PregnancyService _pregnancyService;
        private readonly SurveyTemplateService _surveyTemplateService;
        private string _pregnancyName;
        private IList<MenuItem> _menuItems;

        /// <summary>
        /// Set once in InitializeAsync; every service call and navigation parameter on this page
        /// uses it.
        /// </summary>
        private Guid _pregnancyId;
        /// <summary>
        /// Holds the last stats that loaded successfully; a failed load leaves the previous value.
        /// Menu items exist only after a successful load, so Edit and KickHistory always pass
        /// loaded stats.
        /// </summary>
        private PregnancyStatsDto _pregnancyStats;

        public string PregnancyName
        {
            get => _pregnancyName;
            set => SetProperty(ref _pregnancyName, value);
        }

        public IList<MenuItem> MenuItems
        {
            get => _menuItems;
            set => SetProperty(ref _menuItems, value);
        }

        public PregnancyInfoPageViewModel(INavigationService navigationService,
            IDialogService dialogService,
            AuthService authService,
            TranslationService translationService,
            PregnancyService pregnancyService,
            KickSessionService kickSessionService,
            SurveyTemplateService surveyTemplateService)
            : base(navigationService, dialogService, authService, translationService, pregnancyService, kickSessionService)
        {
            _pregnancyService = pregnancyService;
            _surveyTemplateService = surveyTemplateService;
        }

        /// <summary>
        /// LoadPregnancy is async void, so this task completes before the stats arrive and the page
        /// fills in later.
        /// </summary>
        public async Task InitializeAsync(INavigationParameters navigationParameters)
        {
            var parameters = new Parameters(navigationParameters);
            _pregnancyId = parameters.PregnancyId;
            LoadPregnancy();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Shown again, for example after an edit, the page loads the pregnancy anew.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Forward arrival is skipped here because InitializeAsync already loads, which avoids
            // a second load.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                LoadPregnancy();
            }
        }

        /// <summary>
        /// Callers cannot await this; the page stays in Loading until the service answers.
        /// </summary>
        async void LoadPregnancy()
        {
            CurrentState = LayoutState.Loading;

            var result = await _pregnancyService.GetPregnancyStats(_pregnancyId);
            if (result.WasSuccessful)
            {
                _pregnancyStats = result.Data;
                PregnancyName = PregnancyHelper.GetName(_translationService, _pregnancyStats.BabyStats.Select(b => b.BabyName).ToList());

                var items = new List<MenuItem>();

                // An unfinished pregnancy gets four items: complete, history, edit and delete. A
                // finished one gets five: a finished-on entry, history, edit, reactivate and
                // delete.
                if (!_pregnancyStats.FinishedDateUtc.HasValue)
                {
                    items.Add(new MenuItem(_translationService.Translate("CompletePregnancy"), _translationService.Translate("CompletePregnancyDescription"), "finish.png", FinishPregnancy));
                }
                else
                {
                    // No action argument is given, so this item only shows the finish date.
                    items.Add(new MenuItem(_translationService.Translate("PregnancyFinished"), string.Format(_translationService.Translate("FinishedOn"), _pregnancyStats.FinishedDateUtc?.ToShortDateString()), "finish.png"));
                }
                items.Add(new MenuItem(_translationService.Translate("KickSessionHistory"), _translationService.Translate("KickSessionHistoryDescription"), "history.png", KickHistory));

                items.Add(new MenuItem(_translationService.Translate("EditPregnancy"), _translationService.Translate("EditPregnancyDescription"), "edit.png", Edit));

                if (_pregnancyStats.FinishedDateUtc.HasValue)
                {
                    items.Add(new MenuItem(_translationService.Translate("ReactivatePregnancy"), _translationService.Translate("ReactivatePregnancyMessage"), "activate.png", Reactivate));
                }

                items.Add(new MenuItem(_translationService.Translate("DeletePregnancy"), _translationService.Translate("DeletePregnancyDescription"), "delete.png", Delete));

                // Runs on the complete list, before it is published to MenuItems.
                items.SetFirstAndLastElements();

                // A new list is assigned rather than the old one changed, so SetProperty raises
                // the change notification.
                MenuItems = items;
                CurrentState = LayoutState.None;
            }
            else
            {
                // The previous name and menu stay in place under the error state.
                CurrentState = LayoutState.Error;
            }
        }

        /// <summary>
        /// Only shows the prompt; the work happens in ConfirmFinishPregnancy if the user confirms.
        /// </summary>
        async void FinishPregnancy()
        {
            ShowPrompt(
                _translationService.Translate("AreYouSure"),
                _translationService.Translate("ConfirmFinishPregnancyMessage"),
                _translationService.Translate("CompletePregnancy"),
                _translationService.Translate("Cancel"),
                ConfirmFinishPregnancy);
        }

        /// <summary>
        /// A non-null Data after finishing leads to the survey flow. A null Data just returns to
        /// the previous page. A failure is shown and the page stays.
        /// </summary>
        async void ConfirmFinishPregnancy()
        {
            // On success this state is replaced by the one LoadPregnancy sets at the end of the
            // flow.
            CurrentState = LayoutState.Loading;

            var result = await _pregnancyService.FinishPregnancy(_pregnancyId);

            if (result.WasSuccessful)
            {
                if (result.Data != null)
                {
                    // The survey page receives this lambda as its success action, and it returns
                    // to the landing page with a null argument.
                    await ShowFinishPregnancySurvey(() =>
                    {
                        GoBackToLandingPage(null);
                    });
                }
                else
                {
                    await _navigationService.GoBackAsync();
                }

                // Reached after navigation, including when no survey was found and nothing was
                // shown; the menu now shows the pregnancy as finished.
                LoadPregnancy();
            }
            else
            {
                // Clears Loading before showing the message, so the page is not left stuck on the
                // spinner.
                CurrentState = LayoutState.None;
                ShowMessage(_translationService.Translate("ErrorTitle"), result.Message);
            }
        }

        async void Reactivate()
        {
            ShowPrompt(
                _translationService.Translate("AreYouSure"),
                _translationService.Translate("ConfirmReactivatePregnancyMessage"),
                _translationService.Translate("Reactivate"),
                _translationService.Translate("Cancel"),
                ConfirmReactivate);
        }

        /// <summary>
        /// When the service returns a result, the page reloads so the menu matches the current
        /// state. Unlike finishing, no Loading state is shown during the call.
        /// </summary>
        async void ConfirmReactivate()
        {
            var result = await _pregnancyService.ReactivatePregnancy(_pregnancyId);

            if (result != null)
            {
                LoadPregnancy();
            }
        }
        async void Delete()
        {
            ShowPrompt(
               _translationService.Translate("AreYouSure"),
               _translationService.Translate("DeletePregnancyMessage"),
               _translationService.Translate("Delete"),
               _translationService.Translate("Cancel"),
               ConfirmDelete);
        }

        /// <summary>
        /// Navigates back once the pregnancy is deleted; a failure is shown and the page stays.
        /// </summary>
        async void ConfirmDelete()
        {
            // No Loading state is set while the delete request runs.
            var result = await _pregnancyService.DeletePregnancy(_pregnancyId);
            if (result.WasSuccessful)
            {
                await _navigationService.GoBackAsync();
            }
            else
            {
                ShowMessage(_translationService.Translate("ErrorTitle"), result.Message);
            }
        }

        void Edit()
        {
            // Passing the already loaded stats lets the edit page start from them without a second
            // fetch.
            var parameters = new EditPregnancyPageViewModel.Parameters
            {
                PregnancyId = _pregnancyId,
                PregnancyStats = _pregnancyStats
            };
            // Not awaited, so Edit returns as soon as navigation starts.
            _navigationService.NavigateAsync("EditPregnancyPage", parameters.GetNavigationParameters());
        }

        void KickHistory()
        {
            var parameters = new PregnancyKickSessionHistoryPageViewModel.Parameters
            {
                PregnancyStats = _pregnancyStats
            };
            _navigationService.NavigateAsync("PregnancyKickSessionHistoryPage", parameters.GetNavigationParameters());
        }

        async Task ShowFinishPregnancySurvey(Action completeAction)
        {
            // Looks up surveys for the PregnancyFinished trigger of this pregnancy. A null result
            // means nothing is shown and completeAction never runs, so control simply returns to
            // ConfirmFinishPregnancy.
            var result = await _surveyTemplateService.GetAvailableSurveys(new List<int> { SurveyTriggerTypes.PregnancyFinished }, _pregnancyId);

            if (result != null)
            {
                var responseParameters = new SurveyLandingPageViewModel.Parameters
                {
                    Survey = result,
                    PregnancyId = _pregnancyId,
                    SuccessAction = completeAction
                };

                // Opened modally inside its own navigation page, so the survey has a navigation
                // stack apart from this page's.
                await _navigationService.NavigateAsync("DraletoNavigationPage/SurveyLandingPage", responseParameters.GetNavigationParameters(), useModalNavigation: true, animated: true);
            }
        }

        /// <summary>
        /// Only PregnancyId is read from navigation here.
        /// </summary>
        public class Parameters : DraletoNavigationParameters<Parameters>
        {
            public Parameters()
            { }

            public Parameters(INavigationParameters parameters)
                : base(parameters)
            { }

            public Guid PregnancyId { get; set; }
        }
    }
}
