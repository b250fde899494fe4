/*
 * Mac preferences factory that creates its view model and utility lazily: the first read of each
 * property builds the object and every later read returns that same instance.
 */
using Mirilix.PDF.User.Preferences;

namespace Mac.Common.Preferences
{
	public class PreferencesFactoryMac : PlatformCommon.Preferences.PreferencesFactory, IPreferencesFactory
	{
		IPreferencesViewModel m_oPreferencesViewModel;
		PreferencesUtility m_oUtility;

		public PreferencesFactoryMac ()
		{
		}

		public override IPreferencesViewModel PreferencesViewModel {
			get {
				if (m_oPreferencesViewModel == null) {
					m_oPreferencesViewModel = new PreferencesViewModelMac ();
				}

				return m_oPreferencesViewModel;
			}
		}

		public override IPreferencesUtility Utility { 
			get {
				if (m_oUtility == null)
				{
					m_oUtility = new PreferencesUtility ();
				}

				return m_oUtility; 
			}
		}
	}
}
