/*
 * Camera preferences model grouping the camera box with the image-from-file box.
 */
using Mirilix.PDF.User.Preferences;
using Mirilix.View.Panels;
using Mirilix.Tabs.Properties;

namespace PlatformCommon
{
	public interface ICameraPreferencesModel : IPreferenceModel
	{
		ICameraBoxModel CameraBox { get; set; }
		IImageFromFileBoxModel ImageFromFileBox { get; set;}
	}
}
