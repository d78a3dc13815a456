/*
 * A Grid-based status component whose constructor loads its XAML markup and then starts its
 * connection-checking routine, with a threading timer field kept alongside that routine.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DRALETO.Mobile.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationStatusWrapper : Grid
    {
        #region Properties

        private System.Threading.Timer _connectionTimer;

        #endregion

        #region Constructor
        public ApplicationStatusWrapper()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so any child elements declared in the XAML already
            // exist when connection checking starts.
            StartConnectionChecking();
        }

        #endregion

        #region Connection

        private void StartConnectionChecking()
        {
        }

        private void ConnectionTick(object sender, EventArgs e)
        {
        }


        #endregion
    }
}
