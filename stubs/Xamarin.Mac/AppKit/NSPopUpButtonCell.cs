// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopUpButtonCell.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>The cell of a pop-up button: its menu of items and which one is selected.</summary>
	public class NSPopUpButtonCell : NSButtonCell
	{
		NSMenu m_menu = new NSMenu ();
		nint m_selected = -1;

		public NSPopUpButtonCell () : base () { }
		public NSPopUpButtonCell (string stringValue, bool pullDown) : base () { Title = stringValue; PullsDown = pullDown; }
		public NSPopUpButtonCell (NSCoder coder) : base (coder) { }
		protected NSPopUpButtonCell (NSObjectFlag t) : base (t) { }
		protected internal NSPopUpButtonCell (IntPtr handle) : base (handle) { }

		public virtual bool PullsDown { get; set; }
		public virtual bool AutoenablesItems { get; set; } = true;
		public virtual NSMenuItem MenuItem { get; set; }
		public virtual bool UsesItemFromMenu { get; set; } = true;

		public override NSMenu Menu {
			get { return m_menu; }
			set { m_menu = value ?? new NSMenu (); m_selected = m_menu.Count > 0 ? 0 : -1; }
		}

		public virtual nint ItemCount => m_menu.Count;
		public virtual NSMenuItem[] Items => m_menu.Items;

		/// <summary>The selected item; it follows its item as items come and go, and the first item is selected once there is one.</summary>
		public virtual nint IndexOfSelectedItem {
			get {
				if (m_selected >= m_menu.Count)
					m_selected = m_menu.Count - 1;
				if (m_selected < 0 && m_menu.Count > 0 && !PullsDown)
					m_selected = 0;
				return m_selected;
			}
		}

		public virtual NSMenuItem SelectedItem => IndexOfSelectedItem < 0 ? null : m_menu.ItemAt (IndexOfSelectedItem);
		public virtual string TitleOfSelectedItem => SelectedItem?.Title ?? string.Empty;
		public virtual NSMenuItem LastItem => m_menu.Count == 0 ? null : m_menu.ItemAt (m_menu.Count - 1);

		public override string Title {
			get { return PullsDown ? base.Title : TitleOfSelectedItem; }
			set { base.Title = value; }
		}

		/// <summary>As AppKit sizes a pop-up: its widest item's title (or a pull-down's own) in its bezel, with room for its arrows.</summary>
		public override CGSize CellSize {
			get {
				var font = Font ?? NSFont.SystemFontOfSize (NSFont.SystemFontSize);
				nfloat widest = PullsDown ? font.WidthOf (base.Title) : 0;
				foreach (var item in m_menu.Items)
					widest = (nfloat)Math.Max (widest, font.WidthOf (item.Title));
				return new CGSize (widest + 40, 21);
			}
		}

		public virtual void AddItem (string title) => InsertItem (title, m_menu.Count);
		public virtual void AddItems (string[] itemTitles) { foreach (var t in itemTitles) AddItem (t); }

		/// <summary>Adds an item of that title at the index; an item already of that title is removed first.</summary>
		public virtual void InsertItem (string title, nint index)
		{
			var old = m_menu.IndexOf (title);
			if (old >= 0)
				RemoveItem (old);
			var selected = SelectedItem;
			m_menu.InsertItem (new NSMenuItem (title), (nint)Math.Min ((long)index, (long)m_menu.Count));
			m_selected = selected == null ? -1 : m_menu.IndexOf (selected);
		}

		public virtual void RemoveItem (string title) { var i = m_menu.IndexOf (title); if (i >= 0) RemoveItem (i); }

		public virtual void RemoveItem (nint index)
		{
			var selected = SelectedItem;
			m_menu.RemoveItemAt (index);
			m_selected = selected == null ? -1 : m_menu.IndexOf (selected);
		}

		public virtual void RemoveAllItems ()
		{
			m_menu.RemoveAllItems ();
			m_selected = -1;
		}

		public virtual NSMenuItem ItemAt (nint index) => m_menu.ItemAt (index);
		public virtual NSMenuItem ItemWithTitle (string title) => m_menu.ItemWithTitle (title);
		public virtual nint IndexOfItem (string title) => m_menu.IndexOf (title);
		public virtual nint IndexOfItem (NSMenuItem item) => m_menu.IndexOf (item);
		public virtual nint IndexOfItemWithTag (nint tag) => m_menu.IndexOfItemWithTag (tag);

		public virtual void SelectItem (nint index) => m_selected = index >= 0 && index < m_menu.Count ? index : -1;
		public virtual void SelectItem (NSMenuItem item) => m_selected = item == null ? -1 : m_menu.IndexOf (item);
		public virtual void SelectItem (string title) => m_selected = title == null ? -1 : m_menu.IndexOf (title);

		public virtual bool SelectItemWithTag (nint tag)
		{
			var i = m_menu.IndexOfItemWithTag (tag);
			if (i < 0)
				return false;
			m_selected = i;
			return true;
		}

		public virtual void SynchronizeTitleAndSelectedItem () { }
		public virtual void DrawBorderAndBackground (CGRect cellFrame, NSView controlView) { }

		/// <summary>As AppKit pops up the menu, answered as a context menu is (a pull-down's first item is its title and is
		/// not listed): the item picked becomes the selected one, then its action is sent, else the pop-up button's. As
		/// AppKit does, the button is told that its menu will open before it shows and that it closed once an item is
		/// picked or none.</summary>
		public virtual void PerformClick (CGRect frame, NSView controlView)
		{
			controlView?.WillOpenMenu (m_menu, null);
			var item = m_menu.PickItem (PullsDown ? 1 : 0);
			if (item != null && m_menu.IndexOf (item) >= 0)
				SelectItem (item);
			controlView?.DidCloseMenu (m_menu, null);
			if (item == null)
				return;
			if (item.HasActivated || item.Action != null)
				NSApplication.SharedApplication.Perform (item);
			else if (controlView is NSControl control && control.Cell == this)
				control.OnActivated ();
		}
	}
}
