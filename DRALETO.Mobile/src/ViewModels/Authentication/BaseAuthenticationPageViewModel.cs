/*
 * Turns social sign-in buttons into commands. Google, Microsoft, Twitter and Apple hand their
 * provider name to the callback supplied by the owner, while Facebook opens a fixed web page in
 * the system browser instead.
 */
using System;
using Xamarin.Essentials;
using Prism.Commands;

namespace DRALETO.Mobile.ViewModels.Authentication
{
	public class BaseAuthenticationPageViewModel
    {
		private Action<string> _socialAction;
		public BaseAuthenticationPageViewModel(Action<string> socialAction)
		{
			_socialAction = socialAction;
		}

		/// <summary>
		/// Each command getter builds a new DelegateCommand on every read.
		/// </summary>
		public DelegateCommand FacebookCommand
		{
			get { return new DelegateCommand(Facebook); }
		}

		public DelegateCommand TwitterCommand
		{
			get { return new DelegateCommand(Twitter); }
		}

		public DelegateCommand MicrosoftCommand
		{
			get { return new DelegateCommand(Microsoft); }
		}

		public DelegateCommand GoogleCommand
		{
			get { return new DelegateCommand(Google); }
		}

		public DelegateCommand AppleCommand
		{
			get { return new DelegateCommand(Apple); }
		}

		private void Google()
		{
			SocialAuth("Google");
		}

		private void Microsoft()
		{
			SocialAuth("Microsoft");
		}

		private void Twitter()
		{
			SocialAuth("Twitter");
		}

		private async void Facebook()
		{
			// Runs as async void, so no caller awaits the browser launch.
			await Browser.OpenAsync("https://app.example/facebook-migration", BrowserLaunchMode.SystemPreferred);
		}

		private void Apple()
		{
			SocialAuth("Apple");

		}

		private void SocialAuth(string provider)
		{
			_socialAction(provider);
		}

	}
}
