/*
 * Supplies the control fill and primary text colors from the shared default color set as Core
 * Graphics colors, read on each access.
 */
using ElriLio.UIControls;
using PlatformCommon;

namespace Mac.Common
{
	public class MacDefaultColors : IDefaultColors
	{
		public CoreGraphics.CGColor ControlFill
		{
			get 
			{
				return DefaultColors.Singleton.DefaultControlFill.CGColor;
			}
		}

		public CoreGraphics.CGColor TextColor
		{
			get
			{
				return DefaultColors.Singleton.DefaultPrimaryText.CGColor;
			}
		}
	}
}
