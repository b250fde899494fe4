/*
 * Binds the startup preferences panel to a fresh StartupPreferencesModel, assigned to the base
 * view model's Model at construction.
 */
using Mirilix.PDF;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
    public class StartupPreferencesViewModel : PreferencesPanelViewModel<IStartupPreferencesModel>, IStartupPreferencesViewModel
    {
        public StartupPreferencesViewModel()
        {
            Model = new StartupPreferencesModel();
        }
    }
}
