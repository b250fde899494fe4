/*
 * Gives read-only access to the preferences view model and the preferences utility.
 */
namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		public interface IPreferencesFactory
		{
			IPreferencesViewModel PreferencesViewModel { get; }

			IPreferencesUtility Utility { get; }
		}
	}
}
