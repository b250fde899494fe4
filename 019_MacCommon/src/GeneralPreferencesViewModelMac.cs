/*
 * Mac view model whose SetAsDefaultPDFViewer reads and changes the system default PDF handler
 * through LaunchServices.
 */
using Mirilix.Apple.PDF;
using MacUIControl.Interop;
using Foundation;
using AppKit;

namespace Mac.Common
{
	public class GeneralPreferencesViewModelMac : PlatformCommon.Preferences.GeneralPreferencesViewModel
	{
		public GeneralPreferencesViewModelMac() { }

		public override bool SetAsDefaultPDFViewer
		{
			// True only when the system default's bundle identifier equals this application's.
			get { return LaunchServices.GetDefaultPDFApplication() == NSBundle.MainBundle.BundleIdentifier; }
			set
			{
				if (value)
				{

					// The previous default is saved before it is replaced, so turning the option
					// off can restore it.
					Mirilix.Apple.PDF.ApplePreferences.Keg.DefaultPDFViewer = LaunchServices.GetDefaultPDFApplication();
					LaunchServices.SetRevuAsDefaultPDFApplication();
				}
				else 
				{
					// Restores the handler saved when the option was last turned on.
					LaunchServices.SetDefaultPDFApplication(Mirilix.Apple.PDF.ApplePreferences.Keg.DefaultPDFViewer);
				}
			}
		}
	}
}
