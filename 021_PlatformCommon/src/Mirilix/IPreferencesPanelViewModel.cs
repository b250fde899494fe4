using Mirilix.Tabs.Properties;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		/// <summary>
		/// View model of one preferences panel. The preferences dialog builds the panel from its
		/// Model like any other panel, so it is a panel view model.
		/// </summary>
		public interface IPreferencesPanelViewModel : IPanelViewModel
		{
		}
	}
}
