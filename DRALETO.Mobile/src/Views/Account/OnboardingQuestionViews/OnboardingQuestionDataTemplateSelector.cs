using DRALETO.Mobile.ViewModels;
using Xamarin.Forms;

namespace DRALETO.Mobile.Views.Account.OnboardingQuestionViews
{
    /// <summary>
    /// Shows a free-text question with the FreeText template and any other with MultipleChoice.
    /// </summary>
    public class OnboardingQuestionDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FreeText { get; set; }

        public DataTemplate MultipleChoice { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            item is FreeTextOnboardingQuestionViewModel ? FreeText : MultipleChoice;
    }
}
