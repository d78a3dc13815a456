/*
 * Opens the app's social pages and builds share messages for the app, a baby save and kick session
 * results. The share text comes from translations or, for app and results shares, from the social
 * share API, with translated defaults when the call fails. Every share passes through
 * ShareMessage, which gives the Plugin.Share share sheet a chooser title when none is supplied.
 * The open and share-from-server methods are async void, so callers cannot await or observe their
 * failures.
 */
using DRALETO.DTO;
using DRALETO.DTOs;
using DRALETO.DTOs.DatabaseDtos;
using DRALETO.Mobile.Api;
using DRALETO.Mobile.Utilities;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System;
using System.Linq;
using Xamarin.Essentials;

namespace DRALETO.Mobile.Services
{
    public class SocialService
    {
        /// <summary>
        /// Fixed links: the first two are attached to shared messages, the rest are opened by the
        /// Open methods.
        /// </summary>
        private const string COUNT_THE_KICKS_URL = "https://www.babymovement.example/";
        private const string BABY_SAVES_URL = "https://www.babymovement.example/baby-saves/";
        private const string TWITTER_URL = "https://twitter.com/babymovementapp";
        private const string FACEBOOK_URL = "https://www.facebook.com/babymovementapp";
        private const string INSTAGRAM_URL = "https://www.instagram.com/babymovementapp/";
        private const string YOUTUBE_URL = "https://www.youtube.com/user/babymovementapp";

        private readonly TranslationService _translationService;
        private readonly FileService _fileService;
        private readonly SocialShareApiCalls _socialShareApiCalls;

        public SocialService(
            TranslationService translationService,
            FileService fileService,
            SocialShareApiCalls socialShareApiCalls)
        {
            _translationService = translationService;
            _fileService = fileService;
            _socialShareApiCalls = socialShareApiCalls;
        }

        public void OpenTwitter()
        {
            OpenUrl(TWITTER_URL);
        }

        public void OpenInstagram()
        {
            OpenUrl(INSTAGRAM_URL);
        }

        public void OpenYouTube()
        {
            OpenUrl(YOUTUBE_URL);
        }

        public void OpenFacebook()
        {
            OpenUrl(FACEBOOK_URL);
        }

        /// <summary>
        /// Async void, so callers cannot await it. The link is launched only if Xamarin.Essentials
        /// reports that the device can open it; otherwise nothing happens.
        /// </summary>
        private async void OpenUrl(string url)
        {
            var uri = new Uri(url);
            if (await Launcher.CanOpenAsync(uri))
            {
                await Launcher.OpenAsync(uri);
            }
        }

        public void ShareBabySave(string babyName)
        {
            // The IJustMet translation is used as a format string, with the baby name filling its
            // first placeholder.
            ShareMessage(string.Format(_translationService.Translate("IJustMet"), babyName),
                         _translationService.Translate("IJustMetMessage"),
                         BABY_SAVES_URL,
                         _translationService.Translate("ShareBabySaveTitle"));
        }

        /// <summary>
        /// Server text is requested in the stored settings language; the translated defaults remain
        /// only when the call is unsuccessful or returns null Data.
        /// </summary>
        public async void ShareApp()
        {
            var result = await _socialShareApiCalls.GetAppShare(Application.Settings.Language);

            var message = _translationService.Translate("ShareKickSessionDefault");
            var title = _translationService.Translate("CountTheKicks");

            if (result.WasSuccessful && result.Data != null)
            {
                // Unlike ShareResults, a null Title or Message from the server replaces the
                // default here.
                title = result.Data.Title;
                message = result.Data.Message;
            }


            // No chooser title is passed, so ShareMessage falls back to the ShareCountTheKicks
            // translation.
            ShareMessage(title, message, COUNT_THE_KICKS_URL);
        }

        public async void ShareResults(Guid? pregnancyId, KickSessionDto kickSession)
        {
            var message = _translationService.Translate("ShareKickSessionDefault");
            var title = _translationService.Translate("CountTheKicks");

            // The kick count is sent so the server can pick text that matches the session; the
            // count is taken before any formatting.
            var kickSessionResult = await _socialShareApiCalls.GetResultsShare(kickSession.BabyKicks.Count(), Application.Settings.Language);
            
            if (kickSessionResult.WasSuccessful && kickSessionResult.Data != null)
            {
                // Each field falls back to its translated default on its own when the server
                // leaves it null.
                title = kickSessionResult.Data.Title ?? title;
                message = kickSessionResult.Data.Message ?? message;
            }

            // Each kick's duration becomes one format argument in kick order; with three kicks the
            // message can use placeholders zero to two, and a placeholder past the count makes
            // string.Format throw a FormatException.
            var times = kickSession.BabyKicks.Select(k => TimeSpanUtilities.ToFormatedTime(k.EndTime - k.StartTime)).ToArray();

            ShareMessage(title,
                         string.Format(message, times),
                         COUNT_THE_KICKS_URL,
                         _translationService.Translate("ShareCountTheKicks"));
        }

        /// <summary>
        /// Builds the message and options and hands them to the share plugin; callers may omit the
        /// chooser title.
        /// </summary>
        public void ShareMessage(string title, string message, string learnMoreUrl, string chooserTitle = null)
        {
            var shareMessage = new ShareMessage
            {
                Title = title,
                Text = message,
                Url = learnMoreUrl,
            };

            // A null chooser title is replaced with the ShareCountTheKicks translation.
            chooserTitle = chooserTitle ?? _translationService.Translate("ShareCountTheKicks");

            var options = new ShareOptions { ChooserTitle = chooserTitle};

            CrossShare.Current.Share(shareMessage, options);
        }
    }
}
