// Stand-in for Apple's AppKit (Xamarin.Mac): NSTabView.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A tab view keeps its items and which is selected; selecting asks ShouldSelectTabViewItem first and
	/// shows only the selected item's view, in the tab view's content rect.</summary>
	public class NSTabView : NSView
	{
		readonly List<NSTabViewItem> m_items = new List<NSTabViewItem> ();
		NSTabViewItem m_selected;

		public NSTabView () : base () { }
		public NSTabView (CGRect frameRect) : base (frameRect) { }
		public NSTabView (NSCoder coder) : base (coder) { }
		protected NSTabView (NSObjectFlag t) : base (t) { }
		protected internal NSTabView (IntPtr handle) : base (handle) { }

		public event EventHandler<NSTabViewItemEventArgs> WillSelect;
		public event EventHandler<NSTabViewItemEventArgs> DidSelect;

		public virtual Func<NSTabView, NSTabViewItem, bool> ShouldSelectTabViewItem { get; set; }

		public virtual NSTabViewItem[] Items => m_items.ToArray ();
		public virtual nint Count => m_items.Count;
		public virtual NSTabViewItem Selected => m_selected;
		public virtual NSFont Font { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;

		public virtual void Add (NSTabViewItem tabViewItem) => Insert (tabViewItem, m_items.Count);

		public virtual void Insert (NSTabViewItem tabViewItem, nint index)
		{
			m_items.Insert ((int)index, tabViewItem);
			tabViewItem.TabView = this;
			if (m_selected == null)
				Select (tabViewItem);
		}

		public virtual void Remove (NSTabViewItem tabViewItem)
		{
			if (!m_items.Remove (tabViewItem))
				return;
			tabViewItem.View?.RemoveFromSuperview ();
			tabViewItem.TabView = null;
			if (m_selected == tabViewItem) {
				m_selected = null;
				if (m_items.Count > 0)
					Select (m_items[0]);
			}
		}

		public virtual nint IndexOf (NSTabViewItem tabViewItem) => m_items.IndexOf (tabViewItem);
		public virtual nint IndexOf (NSObject identifier) => m_items.FindIndex (i => Equals (i.Identifier, identifier));

		public virtual void Select (NSTabViewItem tabViewItem)
		{
			if (tabViewItem == null || tabViewItem == m_selected)
				return;
			if (ShouldSelectTabViewItem != null && !ShouldSelectTabViewItem (this, tabViewItem))
				return;
			WillSelect?.Invoke (this, new NSTabViewItemEventArgs (tabViewItem));
			m_selected?.View?.RemoveFromSuperview ();
			m_selected = tabViewItem;
			if (tabViewItem.View != null) {
				tabViewItem.View.Frame = ContentRect;
				AddSubview (tabViewItem.View);
			}
			DidSelect?.Invoke (this, new NSTabViewItemEventArgs (tabViewItem));
		}

		/// <summary>The height of the row of tabs along the top of the view.</summary>
		const int TabHeight = 24;

		/// <summary>Where the selected tab's view lies: the bounds below the row of tabs.</summary>
		public virtual CGRect ContentRect {
			get {
				var b = Bounds;
				return new CGRect (b.X, b.Y, b.Width, (nfloat)Math.Max (0, (double)b.Height - TabHeight));
			}
		}

		/// <summary>As AppKit does, the selected tab's view is given the content rect again when the tab view's frame changes.</summary>
		public override CGRect Frame {
			get { return base.Frame; }
			set {
				base.Frame = value;
				if (m_selected?.View != null)
					m_selected.View.Frame = ContentRect;
			}
		}

		/// <summary>As AppKit does, a click on a tab selects it. The tabs are a row along the top of the view, TabHeight points
		/// tall, sharing its width evenly (their labels are not measured here).</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			var p = ConvertPointFromView (theEvent.LocationInWindow, null);
			var b = Bounds;
			if (m_items.Count > 0 && p.Y >= b.GetMaxY () - TabHeight && p.Y < b.GetMaxY () && p.X >= b.X && p.X < b.GetMaxX ())
				Select (m_items[(int)((p.X - b.X) * m_items.Count / b.Width)]);
		}
	}
}
