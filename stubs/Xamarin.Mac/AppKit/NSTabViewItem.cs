// Stand-in for Apple's AppKit (Xamarin.Mac): NSTabViewItem.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A tab keeps its identifier, label and view (its controller's view when it has one).</summary>
	public class NSTabViewItem : NSObject
	{
		NSView m_view;
		NSViewController m_controller;

		public NSTabViewItem () : base () { }
		public NSTabViewItem (NSObject identifier) : base () { Identifier = identifier; }
		protected NSTabViewItem (NSObjectFlag t) : base (t) { }
		protected internal NSTabViewItem (IntPtr handle) : base (handle) { }

		public virtual NSObject Identifier { get; set; }
		public virtual string Label { get; set; } = string.Empty;
		public virtual string ToolTip { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSTabView TabView { get; internal set; }

		public virtual NSView View {
			get { return m_view ?? m_controller?.View; }
			set { m_view = value; }
		}

		public virtual NSViewController ViewController {
			get { return m_controller; }
			set { m_controller = value; }
		}
	}
}
