/*
 * Menu item state values and the item and window contracts built by ICoreClassFactory and
 * IFeature; an item raises OnClick, draws itself into a CGContext, and can nest sub-items.
 */
using System;
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Framework.User;
using CoreGraphics;

namespace Mirilix.Framework.Menu
{
	public enum MenuItemStateEnu
	{
		On,
		Off,
		Mixed,
		/// <summary>
		/// Other spellings of the same three states used by some callers.
		/// </summary>
		ON = On,
		OFF = Off,
		MIXED = Mixed,
		/// <summary>
		/// Aliases share their values, so a switch cannot list both Mixed and Indeterminate as
		/// separate case labels.
		/// </summary>
		Indeterminate = Mixed,
		Enabled = On,
		Disabled = Off
	}

	public interface IMenuItem
	{
		event EventHandler OnClick;

		IBBImage Icon { get; set; }

		string Title { get; set; }

		int KeyboardShortcut { get; set; }

		IFeature Feature { get; set; }

		void Draw(CGContext pContext, BBRectangleF pRect);

		void AddSubItem(IMenuItem pSubItem);

		void SetEnabledFromFeature();

		bool Toggled { get; set; }

		MenuItemStateEnu State { get; set; }

		bool Enabled { get; set; }

		bool Visible { get; set; }

		object Tag { get; set; }
	}

	public interface IMenuWindow
	{
		IMenu BBMenu { get; }
	}
}
