
/*
 * Preferences entity that uses the Mac general-preferences view model.
 */
using Foundation;
using AppKit;

namespace Mac.Common
{
	public class GeneralPreferencesEntityMac : PlatformCommon.Preferences.GeneralPreferencesEntity
	{	
		public GeneralPreferencesEntityMac() : base()
		{
			ViewModel = new Common.GeneralPreferencesViewModelMac();
		}
	}
}
