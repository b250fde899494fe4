/*
 * Snapshot panel view model repeating the box's two flags, vector snapshots and including markups,
 * without the resolution list.
 */
using bTabs = Mirilix.Tabs;
using bView = Mirilix.View;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		public interface ISnapshotPreferencesViewModel : IPreferencesPanelViewModel
        {
            bool TakeVectorSnapshots { get; set; }
            bool IncludeMarkupsInSnapshots { get; set; }
        }
	}
}
