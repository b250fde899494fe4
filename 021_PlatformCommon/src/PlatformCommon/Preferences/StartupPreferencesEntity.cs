/*
 * Describes the startup preference panel, whose display name is the KEY constant itself and whose
 * StartupPreferencesViewModel is created at construction.
 */
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
    public class StartupPreferencesEntity : IPreferenceEntity
    {
        public const string KEY = "Startup";

        public StartupPreferencesEntity()
        {
            Name = KEY;
            ViewModel = new StartupPreferencesViewModel();
        }

        public string Name
        {
            get;
            private set;
        }

        public IPreferencesPanelViewModel ViewModel
        {
            get;
            private set;
        }
    }
}
