/*
 * Image-from-file box panel with an image resolution drop-down.
 */
using Mirilix.View.Panels;
using Mirilix.Tabs.Properties;

namespace PlatformCommon
{
	public interface IImageFromFileBoxModel : IBoxPanel
	{
		IDropDownList ImageResolution { get; set; }
	}
}
