// Stand-in for Apple's AppKit (Xamarin.Mac): NSToolbar.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A toolbar keeps its items; inserting an item by identifier asks the delegate to make it.</summary>
	public class NSToolbar : NSObject
	{
		readonly List<NSToolbarItem> m_items = new List<NSToolbarItem> ();

		public NSToolbar () : base () { }
		public NSToolbar (string identifier) : base () { Identifier = identifier; }
		protected NSToolbar (NSObjectFlag t) : base (t) { }
		protected internal NSToolbar (IntPtr handle) : base (handle) { }

		public virtual string Identifier { get; }
		public virtual NSToolbarDelegate Delegate { get; set; }
		public virtual NSToolbarSizeMode SizeMode { get; set; }
		public virtual NSToolbarDisplayMode DisplayMode { get; set; }
		public virtual bool Visible { get; set; } = true;
		public virtual NSToolbarItem[] Items => m_items.ToArray ();
		public virtual NSToolbarItem[] VisibleItems => Visible ? Items : new NSToolbarItem[0];

		public virtual void InsertItem (string itemIdentifier, nint index)
		{
			var item = Delegate?.WillInsertItem (this, itemIdentifier, true) ?? new NSToolbarItem (itemIdentifier);
			m_items.Insert ((int)Math.Min ((long)index, m_items.Count), item);
		}

		public virtual void RemoveItem (nint index) => m_items.RemoveAt ((int)index);
	}
}
