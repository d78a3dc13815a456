/*
 * Navigation page code-behind that loads its XAML markup on construction, either empty or with a
 * root page.
 */
using Xamarin.Forms;

namespace DRALETO.Mobile.Views
{
    public partial class DraletoNavigationPage : NavigationPage
    {
		public DraletoNavigationPage()
        {  
            InitializeComponent();
        }
        
        /// <summary>
        /// Hands root to the NavigationPage base before the markup loads.
        /// </summary>
        public DraletoNavigationPage(Page root)
            : base(root)
        {
            InitializeComponent();
        }
    }
}
