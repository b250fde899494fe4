/*
 * Camera box panel with drop-downs for photo and video resolution.
 */
using Mirilix.View.Panels;
using Mirilix.Tabs.Properties;

namespace PlatformCommon
{
	public interface ICameraBoxModel : IBoxPanel
	{
		IDropDownList PhotoResolution { get; set; }
		IDropDownList VideoResolution { get; set; }
	}
}
