/*
 * Converts between BBColor and AppKit's NSColor as an IValueConverter, for the color-picker
 * bindings.
 */
using System;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Xamarin.Forms;

namespace Mac.Common.Converters
{
	public class ColorConverter : Xamarin.Forms.IValueConverter
	{
		public ColorConverter ()
		{
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var color = (BBColor)value;
			return NSColor.FromDeviceRgba(color.R, color.G, color.B, color.A);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{

			var color = (NSColor)value;
			// NSColor components in 0–1 are scaled by 255 and truncated, so 0.5 becomes 127, not
			// 128. Alpha goes first to match FromArgb's argument order.
			return BBColor.FromArgb((int)(color.AlphaComponent * 255), (int)(color.RedComponent * 255), (int)(color.GreenComponent * 255), (int)(color.BlueComponent * 255));
		}
	}
}
