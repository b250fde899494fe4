/*
 * Preferences panel view model that exposes the recent-files count as a settable int.
 */
using bTabs = Mirilix.Tabs;
using bView = Mirilix.View;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
        public interface IFileAccessPreferencesViewModel : IPreferencesPanelViewModel
		{
            int ItemsInRecentFiles { get; set; }
		}
	}
}
