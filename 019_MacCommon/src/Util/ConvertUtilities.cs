/*
 * Converts values into Core Graphics terms. A view rectangle becomes window and screen
 * coordinates, and the app's blend mode enumeration becomes CGBlendMode.
 */
using Mirilix.Core.Utilities.Graphics;
using CoreGraphics;
using AppKit;

namespace Mac.Common.Util
{
	public static class ConvertUtilities
	{
		/// <summary>
		/// Converts a rectangle in pView's coordinates into its window's coordinates (pWindowRect)
		/// and into screen coordinates (pScreenRect). A view outside any window gives the window
		/// rectangle for both.
		/// </summary>
		public static void ConvertToWindowRect(CGRect pRect, NSView pView, out CGRect pWindowRect, out CGRect pScreenRect)
		{
			// Passing null as the target view converts into the window's base coordinate system.
			pWindowRect = pView.ConvertRectToView(pRect, null);
			pScreenRect = pView.Window != null ? pView.Window.ConvertRectToScreen(pWindowRect) : pWindowRect;
		}

		public static CGBlendMode ConvertBlendMode(BlendModeEnum pBlendMode)
		{
			// Normal is the starting value, so any value without a case, such as an out-of-range
			// cast, maps to Normal.
			CGBlendMode retVal = CGBlendMode.Normal;
			// Each of the 16 cases maps a member to the CGBlendMode of the same name. For example,
			// BlendModeEnum.Multiply gives CGBlendMode.Multiply.
			switch (pBlendMode)
			{
				case BlendModeEnum.Color:
					retVal = CGBlendMode.Color;
					break;

				case BlendModeEnum.ColorBurn:
					retVal = CGBlendMode.ColorBurn;
					break;

				case BlendModeEnum.ColorDodge:
					retVal = CGBlendMode.ColorDodge;
					break;

				case BlendModeEnum.Darken:
					retVal = CGBlendMode.Darken;
					break;

				case BlendModeEnum.Difference:
					retVal = CGBlendMode.Difference;
					break;

				case BlendModeEnum.Exclusion:
					retVal = CGBlendMode.Exclusion;
					break;

				case BlendModeEnum.HardLight:
					retVal = CGBlendMode.HardLight;
					break;

				case BlendModeEnum.Hue:
					retVal = CGBlendMode.Hue;
					break;

				case BlendModeEnum.Lighten:
					retVal = CGBlendMode.Lighten;
					break;

				case BlendModeEnum.Luminosity:
					retVal = CGBlendMode.Luminosity;
					break;

				case BlendModeEnum.Multiply:
					retVal = CGBlendMode.Multiply;
					break;

				case BlendModeEnum.Normal:
					retVal = CGBlendMode.Normal;
					break;

				case BlendModeEnum.Overlay:
					retVal = CGBlendMode.Overlay;
					break;

				case BlendModeEnum.Saturation:
					retVal = CGBlendMode.Saturation;
					break;

				case BlendModeEnum.SoftLight:
					retVal = CGBlendMode.SoftLight;
					break;

				case BlendModeEnum.Screen:
					retVal = CGBlendMode.Screen;
					break;
			}

			return retVal;
		}
	}
}
