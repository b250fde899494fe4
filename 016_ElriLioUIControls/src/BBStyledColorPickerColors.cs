/*
 * Builds a fixed palette of forty opaque device-RGB colors, laid out as five rows of eight, with
 * an optional transparent entry at the end. The constructor fills a local list row by row and then
 * appends it to itself, so callers index the instance directly. Index 0 is black and index 39 is
 * white. When clear is allowed, the transparent color follows at index 40.
 */
using System.Collections.Generic;
using Foundation;
using AppKit;

namespace ElriLio.UIControls
{
	/// <summary>
	/// Derives from List&lt;NSColor&gt; so the palette is the collection itself. A grid position
	/// maps to index row * 8 + column, so zero-based row 3, column 2 is index 26.
	/// </summary>
	public class BBStyledColorPickerColors : List<NSColor>
	{
		/// <summary>
		/// pClearAllowed defaults to true. Passing false yields exactly forty entries with no
		/// transparent slot.
		/// </summary>
		public BBStyledColorPickerColors (bool pClearAllowed = true)
		{

			// Colors are collected here first and copied into this instance by one AddRange, so
			// the order written below is the order callers see.
			List<NSColor> list = new List<NSColor> ();
			//row1
			list.Add(NSColor.FromDeviceRgba (0.0f, 0.0f, 0.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.6f, 0.2f, 0.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.2f, 0.2f, 0.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.0f, 0.2f, 0.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.0f, 0.2f, 0.4f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.0f, 0.0f, 0.5019608f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.2f, 0.2f, 0.6f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.2f, 0.2f, 0.2f, 1.0f));

			//row2
			list.Add(NSColor.FromDeviceRgba (0.5019608f, 0.0f, 0.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (1.0f, 0.4f, 0.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.5019608f, 0.5019608f, 0.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.0f, 0.5019608f, 0.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.0f, 0.5019608f, 0.5019608f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.0f, 0.0f, 1.0f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.4f, 0.4f, 0.6f, 1.0f));
			list.Add(NSColor.FromDeviceRgba (0.5019608f, 0.5019608f, 0.5019608f, 1.0f));

			//row3
			list.Add (NSColor.FromDeviceRgba (1.0f, 0.0f, 0.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (1.0f, 0.6f, 0.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.6f, 0.8f, 0.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.2f, 0.6f, 0.4f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.2f, 0.8f, 0.8f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.2f, 0.4f, 1.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.5019608f, 0.0f, 0.5019608f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.6f, 0.6f, 0.6f, 1.0f));

			//row4
			list.Add (NSColor.FromDeviceRgba (1.0f, 0.0f, 1.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (1.0f, 0.8f, 0.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (1.0f, 1.0f, 0.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.0f, 1.0f, 0.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.0f, 1.0f, 1.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.0f, 0.8f, 1.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.6f, 0.2f, 0.4f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.7529412f, 0.7529412f, 0.7529412f, 1.0f));

			//row5
			list.Add (NSColor.FromDeviceRgba (1.0f, 0.6f, 0.8f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (1.0f, 0.8f, 0.6f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (1.0f, 1.0f, 0.6f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.8f, 1.0f, 0.8f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.8f, 1.0f, 1.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.6f, 0.8f, 1.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (0.8f, 0.6f, 1.0f, 1.0f));
			list.Add (NSColor.FromDeviceRgba (1.0f, 1.0f, 1.0f, 1.0f));

			this.AddRange (list);

			// add the final clear color,which is always the last...
			if (pClearAllowed) {
				// This runs after AddRange, so the transparent entry always comes after the forty
				// opaque colors, at index 40.
				this.Add (BBClear);
			}
		}

		/// <summary>
		/// A new NSColor is built on every read rather than cached. Its alpha argument is zero, so
		/// the result is fully transparent whatever its color channels are.
		/// </summary>
		public static NSColor BBClear { 
			get {
				return NSColor.FromDeviceRgba (0xff, 0x0ff, 0x0ff, 0x0);
			} 
		}
	}
}
