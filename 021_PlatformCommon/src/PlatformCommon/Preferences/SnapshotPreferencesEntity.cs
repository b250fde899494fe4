/*
 * Describes the snapshot preference panel with a localized display name and a new
 * SnapshotPreferencesViewModel, both set once in the constructor and read-only from outside.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
    public class SnapshotPreferencesEntity : IPreferenceEntity
    {
        public const string KEY = "Snapshot";

        public SnapshotPreferencesEntity()
        {
            Name = Resources.StrFeatureSnapshot;
            ViewModel = new SnapshotPreferencesViewModel();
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
