using System;
using DRALETO.Mobile.Services;
using DryIoc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Controls.Helpers
{
    /// <summary>
    /// {help:Translate Key} / {help:Translate Text=Key}: the text of Key in the current language,
    /// from the app's TranslationService.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            return DraletoApp.AppContainer.Resolve<TranslationService>().Translate(Text);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
