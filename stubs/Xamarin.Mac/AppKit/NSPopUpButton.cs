// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopUpButton.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A pop-up button keeps its items in its cell's menu and which one is selected.</summary>
	public class NSPopUpButton : NSButton
	{
		public NSPopUpButton () : base () { }
		public NSPopUpButton (CGRect frameRect) : base (frameRect) { }
		public NSPopUpButton (CGRect buttonFrame, bool pullsDown) : base (buttonFrame) { PullsDown = pullsDown; }
		public NSPopUpButton (NSCoder coder) : base (coder) { }
		protected NSPopUpButton (NSObjectFlag t) : base (t) { }
		protected internal NSPopUpButton (IntPtr handle) : base (handle) { }

		internal override NSCell CreateCell ()
		{
			return new NSPopUpButtonCell { ControlView = this };
		}

		NSPopUpButtonCell PopUpCell => base.Cell as NSPopUpButtonCell ?? (NSPopUpButtonCell)(base.Cell = new NSPopUpButtonCell { ControlView = this });

		public new NSPopUpButtonCell Cell {
			get { return PopUpCell; }
			set { base.Cell = value; }
		}

		public override NSMenu Menu { get { return PopUpCell.Menu; } set { PopUpCell.Menu = value; } }
		public virtual bool PullsDown { get { return PopUpCell.PullsDown; } set { PopUpCell.PullsDown = value; } }
		public virtual bool AutoEnablesItems { get { return PopUpCell.AutoenablesItems; } set { PopUpCell.AutoenablesItems = value; } }
		public virtual nint ItemCount => PopUpCell.ItemCount;
		public virtual NSMenuItem[] Items () => PopUpCell.Items;
		public virtual nint IndexOfSelectedItem => PopUpCell.IndexOfSelectedItem;
		public virtual NSMenuItem SelectedItem => PopUpCell.SelectedItem;
		public virtual string TitleOfSelectedItem => PopUpCell.TitleOfSelectedItem;
		public virtual NSMenuItem LastItem => PopUpCell.LastItem;
		public override string Title { get { return PopUpCell.Title; } set { PopUpCell.Title = value; } }

		public virtual void AddItem (string title) => PopUpCell.AddItem (title);
		public virtual void AddItems (string[] itemTitles) => PopUpCell.AddItems (itemTitles);
		public virtual void InsertItem (string title, nint index) => PopUpCell.InsertItem (title, index);
		public virtual void RemoveItem (string title) => PopUpCell.RemoveItem (title);
		public virtual void RemoveItem (nint index) => PopUpCell.RemoveItem (index);
		public virtual void RemoveAllItems () => PopUpCell.RemoveAllItems ();
		public virtual NSMenuItem ItemAtIndex (nint index) => PopUpCell.ItemAt (index);
		public virtual NSMenuItem ItemWithTitle (string title) => PopUpCell.ItemWithTitle (title);
		public virtual nint IndexOfItem (string title) => PopUpCell.IndexOfItem (title);
		public virtual nint IndexOfItem (NSMenuItem item) => PopUpCell.IndexOfItem (item);
		public virtual nint IndexOfItemWithTag (nint tag) => PopUpCell.IndexOfItemWithTag (tag);
		public virtual void SelectItem (nint index) => PopUpCell.SelectItem (index);
		public virtual void SelectItem (NSMenuItem item) => PopUpCell.SelectItem (item);
		public virtual void SelectItem (string title) => PopUpCell.SelectItem (title);
		public virtual bool SelectItemWithTag (nint tag) => PopUpCell.SelectItemWithTag (tag);
		/// <summary>
		/// Does nothing, as the cell's method is empty; a pop-up's title already follows its
		/// selected item.
		/// </summary>
		public virtual void SynchronizeTitleAndSelectedItem () => PopUpCell.SynchronizeTitleAndSelectedItem ();

		/// <summary>As AppKit does, a click on an enabled pop-up button shows its menu (its cell's PerformClick).</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			// The cell picks an item at once, without the mouse tracking AppKit does; a disabled
			// button ignores the press.
			if (Enabled)
				PopUpCell.PerformClick (Bounds, this);
		}

	}
}
