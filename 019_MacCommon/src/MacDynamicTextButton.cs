/*
 * Shows a square "+" button that pops up a menu of placeholder tokens and types the chosen token
 * into a given text view. Initialize builds the menu once and wires the button's Activated event
 * to ToggleMenu, which shows that same menu for this button. Each menu item's handler writes a
 * fixed "&[...]" string into the text view passed to the constructor. Nothing here reads the
 * tokens back or expands them.
 */
using System;
using AppKit;
using Mirilix.Core.Graphics;
using Foundation;
using Mac.Common.Menu;
using CoreGraphics;

namespace Mac.Common
{
	public class MacDynamicTextButton : NSButton
	{
		/// <summary>
		/// Built once in Initialize and reused on every click; its items appear in the order they
		/// are added below.
		/// </summary>
		private NativeMenu _dynamicOptions = null;
		/// <summary>
		/// Target of every menu item; when it is null, each item's handler returns without doing
		/// anything.
		/// </summary>
		private TextView _textView = null;

		public MacDynamicTextButton(TextView pTextView)
		{
			_textView = pTextView;
			Initialize();
		}

		private void Initialize()
		{
			BezelStyle = NSBezelStyle.RegularSquare;
			// Hooked up before the menu is built, but Activated only fires on a user click after
			// construction has returned, by which time _dynamicOptions is set.
			Activated += (sender, e) => ToggleMenu();
			Title = "+";
			// Sizes the button to the "+" title, so the title has to be assigned first.
			SizeToFit();
			_dynamicOptions = new NativeMenu(string.Empty);

			// Each handler inserts its token at the text view's insertion point and replaces any
			// selection, as typed text would; the token stays literal text in the view.
			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("User", null, null, (object sender, EventArgs e) => 
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[User]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("File", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[File]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("File Without Extension", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[FileNoExt]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Path", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[Path]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Date", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[Date]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Time", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[Time]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Day", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				// Labels and tokens differ, and case separates some tokens: "Day" inserts &[dd],
				// "Month (2 Digit)" inserts &[mm], and "Minutes" inserts &[MM].
				_textView.InsertText(new NSString("&[dd]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Month (2 Digit)", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[mm]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Month (3 Letter Abbreviation)", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[mmm]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Month (Full Name)", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[mmmm]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Year (2 Digit)", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[yy]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Year (4 Digit)", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[yyyy]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Hour", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[HH]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Minutes", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[MM]"));
			}));

			_dynamicOptions.AddMenuItem(new Menu.NativeMenuItem("Seconds", null, null, (object sender, EventArgs e) =>
			{
				if (_textView == null)
					return;
				_textView.InsertText(new NSString("&[SS]"));
			}));
		}

		/// <summary>
		/// Runs on every click and shows the single menu built in Initialize.
		/// </summary>
		private void ToggleMenu()
		{
			BBRectangleF screenLocation = new BBRectangleF(0, 0, (float)Frame.Width, (float)Frame.Width);
			_dynamicOptions.BBMenu.Show(screenLocation, this);
		}
	}
}
