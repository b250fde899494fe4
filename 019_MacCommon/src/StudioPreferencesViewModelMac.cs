/*
 * Studio preferences view model for the Mac. It keeps the application's Studio view model and runs
 * its commands to show the offline access view or the manage servers view.
 */
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using Mirilix.PDF.ComponentModel;
using Mac.Common.Application;
using PlatformCommon.Preferences;

namespace Mac.Common
{
    public class StudioPreferencesViewModelMac : StudioPreferencesViewModel
    {
        private readonly Mirilix.Core.Application.ViewModels.Studio.StudioViewModel _studioViewModel;

        public StudioPreferencesViewModelMac() : base()
        {
            // Captured once at construction, so later commands go to this same instance.
            _studioViewModel = AApplicationMac.Core.StudioViewModel;
        }

        public void LaunchOfflineAccess()
        {
            _studioViewModel.ShowOfflineAccessViewCommand.Execute(null);
        }

        public void LaunchManageServers()
        {
            _studioViewModel.ShowManageServersViewCommand.Execute(null);
        }
    }
}
