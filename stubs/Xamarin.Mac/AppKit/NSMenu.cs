// Stand-in for Apple's AppKit (Xamarin.Mac): NSMenu.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A titled list of menu items; keeps its items in order.</summary>
	public class NSMenu : NSObject
	{
		readonly List<NSMenuItem> m_items = new List<NSMenuItem>();

		public NSMenu() : this(string.Empty) { }

		public NSMenu(string title) { Title = title; }

		public NSMenu(IntPtr handle) : base(handle) { Title = string.Empty; }

		public string Title { get; set; }

		public bool AutoEnablesItems { get; set; } = true;

		public NSMenuItem[] Items
		{
			get { return m_items.ToArray(); }
			set
			{
				RemoveAllItems();
				foreach (var item in value ?? new NSMenuItem[0])
					AddItem(item);
			}
		}

		public nint Count => m_items.Count;

		public NSMenuItem[] ItemArray() => Items;

		public NSMenuItem ItemAt(nint index) => index >= 0 && index < m_items.Count ? m_items[(int)index] : null;

		public NSMenuItem ItemWithTitle(string title) => m_items.FirstOrDefault(i => i.Title == title);

		public nint IndexOf(NSMenuItem item) => m_items.IndexOf(item);

		public nint IndexOf(string title) => m_items.FindIndex(i => i.Title == title);

		public nint IndexOfItemWithTag(nint tag) => m_items.FindIndex(i => i.Tag == tag);

		public void AddItem(NSMenuItem newItem) => InsertItem(newItem, m_items.Count);

		public NSMenuItem AddItem(string title, Selector action, string charCode)
		{
			var item = new NSMenuItem(title, action, charCode);
			AddItem(item);
			return item;
		}

		public void InsertItem(NSMenuItem newItem, nint index)
		{
			if (newItem == null)
				throw new ArgumentNullException(nameof(newItem));
			if (index < 0 || index > m_items.Count)
				throw new ArgumentOutOfRangeException(nameof(index), "Menu item index " + index + " is beyond the end of \"" + Title + "\" (" + m_items.Count + " items)");
			if (newItem.Menu != null && newItem.Menu != this)
				throw new InvalidOperationException("Menu item \"" + newItem.Title + "\" is already in the menu \"" + newItem.Menu.Title + "\"");
			m_items.Insert((int)index, newItem);
			newItem.Menu = this;
		}

		public NSMenuItem InsertItem(string title, Selector action, string charCode, nint index)
		{
			var item = new NSMenuItem(title, action, charCode);
			InsertItem(item, index);
			return item;
		}

		public void RemoveItem(NSMenuItem item)
		{
			if (item != null && m_items.Remove(item))
				item.Menu = null;
		}

		public void RemoveItemAt(nint index)
		{
			if (index < 0 || index >= m_items.Count)
				throw new ArgumentOutOfRangeException(nameof(index));
			RemoveItem(m_items[(int)index]);
		}

		public void RemoveAllItems()
		{
			foreach (var item in m_items.ToArray())
				RemoveItem(item);
		}

		public INSMenuDelegate Delegate { get; set; }

		internal const NSEventModifierMask KeyModifiers = NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.ControlKeyMask | NSEventModifierMask.AlternateKeyMask | NSEventModifierMask.CommandKeyMask;

		/// <summary>As AppKit does: the item (here or in a submenu) whose key equivalent and modifiers are the key
		/// event's (an upper-case key equivalent wants Shift) sends its action when it is enabled; true when it did.</summary>
		public bool PerformKeyEquivalent (NSEvent theEvent)
		{
			string key = theEvent.CharactersIgnoringModifiers ?? string.Empty;
			foreach (var item in m_items) {
				if (item.Submenu != null) {
					if (item.Submenu.PerformKeyEquivalent (theEvent))
						return true;
					continue;
				}
				string equivalent = item.KeyEquivalent ?? string.Empty;
				var modifiers = item.KeyEquivalentModifierMask & KeyModifiers;
				if (equivalent != equivalent.ToLowerInvariant ())
					modifiers |= NSEventModifierMask.ShiftKeyMask;
				if (equivalent.Length == 0 || item.IsSeparatorItem || item.Hidden || modifiers != (theEvent.ModifierFlags & KeyModifiers)
					|| !string.Equals (equivalent, key, StringComparison.OrdinalIgnoreCase))
					continue;
				var app = NSApplication.SharedApplication;
				return app.Validate (item) && app.Perform (item);
			}
			return false;
		}

		public void Update() { }

		/// <summary>Pops the menu up at the location in the view; true when an item was picked (Pick).</summary>
		public bool PopUpMenu(NSMenuItem positioningItem, CoreGraphics.CGPoint location, NSView view) => Pick();

		/// <summary>Shows the menu as the view's context menu for the event and runs the item picked (Pick).</summary>
		public static void PopUpContextMenu(NSMenu menu, NSEvent theEvent, NSView view)
		{
			view.WillOpenMenu(menu, theEvent);
			menu.Pick();
			view.DidCloseMenu(menu, theEvent);
		}

		/// <summary>Runs the item picked (PickItem). True when an item's action was sent.</summary>
		bool Pick()
		{
			var item = PickItem();
			return item != null && NSApplication.SharedApplication.Perform(item);
		}

		/// <summary>As the panels and alerts are answered: the item a queued answer names by its title (ShownTitle; an item of a
		/// submenu as "Title > Item"), else the next line of standard input. The items from the first one shown are
		/// listed, a disabled one marked so; the enabled item picked among them is given back, an empty answer or
		/// another item gives none.</summary>
		internal NSMenuItem PickItem(int pFirstShown = 0)
		{
			var app = NSApplication.SharedApplication;
			var shown = m_items.Skip(pFirstShown).Where(i => !i.IsSeparatorItem && !i.Hidden).ToList();
			string answer = app.ReadInputLine("Menu (" + string.Join(", ", shown.Select(i => i.ShownTitle + (app.Validate(i) ? "" : " (disabled)"))) + "; an empty line picks nothing):");
			var item = string.IsNullOrEmpty(answer) ? null : NSApplication.FindMenuItem(this, answer, shown);
			return item != null && app.Validate(item) ? item : null;
		}
	}
}
