/*
 * Keeps two one-time flags in persisted application settings: whether the EULA was accepted and
 * whether the how-to was shown. Each Needs method returns true until its matching setter is
 * called.
 */
namespace DRALETO.Mobile.Services
{
    public class VersionTrackingService
    {
        public bool NeedsToShowEula()
        {
            return !Application.Settings.ApplicationStatus.EulaAccepted;
        }

        public void AcceptEula()
        {
            Application.Settings.ApplicationStatus.EulaAccepted = true;
        }

        // if the how-to hasn't been shown to the user yet, it shows
        public bool NeedsToShowHowTo()
        {
            return !Application.Settings.ApplicationStatus.HowToShown;
        }

        public void ShownHowTo()
        {
            Application.Settings.ApplicationStatus.HowToShown = true;
        }
    }
}
