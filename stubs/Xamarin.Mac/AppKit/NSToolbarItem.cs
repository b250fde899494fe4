// Stand-in for Apple's AppKit (Xamarin.Mac): NSToolbarItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSToolbarItem : NSObject
	{
		public NSToolbarItem () : base () { }
		public NSToolbarItem (string itemIdentifier) : base () { Identifier = itemIdentifier; }
		protected NSToolbarItem (NSObjectFlag t) : base (t) { }
		protected internal NSToolbarItem (IntPtr handle) : base (handle) { }

		/// <summary>
		/// Nothing in this stub raises Activated; in Xamarin.Mac it fires when the item is clicked.
		/// </summary>
		public event EventHandler Activated;

		public virtual string Identifier { get; }
		public virtual string Label { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSView View { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual nint Tag { get; set; }
		public virtual NSObject Target { get; set; }
		public virtual Selector Action { get; set; }
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }
	}
}
