/*
 * A color picker's data: the selectable colors, the current choice and a ColorSelected event.
 */
using AppKit;
using System;
using System.Collections.Generic;

namespace ElriLio.UIControls
{
	public interface IBBStyledColorPickerDataSource
	{
		NSColor SelectedColor{ get; set;}
		IEnumerable<NSColor> ItemsSource{ get; set; }
		event EventHandler ColorSelected;
	}
}
