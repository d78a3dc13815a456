using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Controls.Helpers
{
    /// <summary>
    /// {help:LocalImageSource FileName=name.png}: the image bundled with the app under that name.
    /// </summary>
    [ContentProperty(nameof(FileName))]
    public class LocalImageSourceExtension : IMarkupExtension<ImageSource>
    {
        public string FileName { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            return ImageSource.FromFile(FileName);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
