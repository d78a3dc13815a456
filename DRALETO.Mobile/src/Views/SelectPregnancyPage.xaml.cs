/*
 * Code-behind for a Grid view whose layout is declared in XAML.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class SelectPregnancyPage : Grid
    {
        public SelectPregnancyPage()
        {
            // Loads the paired XAML markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
