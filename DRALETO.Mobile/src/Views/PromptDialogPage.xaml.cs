/*
 * Code-behind for a Grid view whose layout is defined in XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DRALETO.Mobile.Application;

namespace DRALETO.Mobile.Views
{
    public partial class PromptDialogPage : Grid
    {
        /// <summary>
        /// Without InitializeComponent, the children declared in markup are never created.
        /// </summary>
        public PromptDialogPage() => InitializeComponent();
    }
}
