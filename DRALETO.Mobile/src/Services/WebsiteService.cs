/*
 * Opens web pages in the device browser: a fixed set of site pages through Xamarin.Forms
 * Device.OpenUri, and caller-supplied links through OpenLink. OpenLink turns the text into a Uri
 * with CleanAndSanitizeUrl before handing it to the Xamarin.Essentials launcher.
 */
using System;

namespace DRALETO.Mobile.Services
{
    public class WebsiteService
    {
        public void OpenShareStory()
        {
            Xamarin.Forms.Device.OpenUri(new Uri("https://charity.example/baby-saves-form/"));
        }

        public void OpenBabySaves()
        {
            Xamarin.Forms.Device.OpenUri(new Uri("https://www.charity.example/baby-saves/"));
        }

        public void OpenDonate()
        {
            Xamarin.Forms.Device.OpenUri(new Uri("https://www.charity.example/donate/"));
        }


        public void OpenWebsite()
        {
            Xamarin.Forms.Device.OpenUri(new Uri("https://www.charity.example/"));
        }

        public void OpenLink(string learnMoreUrl)
        {
            // Null or empty input is ignored, so nothing opens.
            if (string.IsNullOrEmpty(learnMoreUrl))
            {
                return;
            }

            // The launch is not awaited, so any failure to open goes unobserved by the caller.
            Xamarin.Essentials.Launcher.TryOpenAsync(this.CleanAndSanitizeUrl(learnMoreUrl));
        }

        public void OpenPrivacyPolicy()
        {
            Xamarin.Forms.Device.OpenUri(new Uri("https://www.charity.example/about-us/privacy-policy/"));
        }
        public void OpenTerms()
        {
            Xamarin.Forms.Device.OpenUri(new Uri("https://www.charity.example/about-us/privacy-policy/"));
        }

        protected Uri CleanAndSanitizeUrl(string url)
        {
            // A null url would throw here, before the try block; OpenLink passes none.
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                url = "https://" + url;
            }
            try
            {
                return new Uri(url);
            }
            catch (Exception ex)
            {
                // Text that still cannot form a Uri yields null rather than an exception.
                return null;
            }
        }
    }
}
