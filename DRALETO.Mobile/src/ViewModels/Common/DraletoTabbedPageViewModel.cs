using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace DRALETO.Mobile.ViewModels.Common
{
	/// <summary>
	/// Adds nothing to DraletoPageViewModel and only passes the shared services to the base.
	/// </summary>
	public class DraletoTabbedPageViewModel : DraletoPageViewModel
    {
		public DraletoTabbedPageViewModel(INavigationService navigationService,
									  IDialogService dialogService,
									  AuthService authService,
									  TranslationService translationService,
									  PregnancyService pregnancyService)
			: base(navigationService, dialogService, authService, translationService, pregnancyService)
		{

		}
	}
}
