// Stand-in for Apple's AppKit (Xamarin.Mac): NSScrollView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A scroll view holds its document view inside its clip view and keeps its scroller settings.</summary>
	public class NSScrollView : NSView
	{
		NSClipView m_contentView, m_headerClipView;
		NSScroller m_vertical, m_horizontal;

		public NSScrollView () : base () { Init (); }
		public NSScrollView (CGRect frameRect) : base (frameRect) { Init (); }
		public NSScrollView (NSCoder coder) : base (coder) { Init (); }
		protected NSScrollView (NSObjectFlag t) : base (t) { Init (); }
		protected internal NSScrollView (IntPtr handle) : base (handle) { Init (); }

		void Init ()
		{
			m_contentView = new NSClipView (new CGRect (0, 0, Frame.Width, Frame.Height));
			AddSubview (m_contentView);
		}

		public virtual NSClipView ContentView {
			get { return m_contentView; }
			set {
				m_contentView?.RemoveFromSuperview ();
				var doc = m_contentView?.DocumentView;
				m_contentView = value;
				if (value != null) {
					AddSubview (value);
					if (value.DocumentView == null)
						value.DocumentView = doc;
				}
			}
		}

		public virtual NSView DocumentView {
			get { return m_contentView?.DocumentView; }
			set { if (m_contentView != null) m_contentView.DocumentView = value; }
		}

		public virtual CGRect DocumentVisibleRect => m_contentView?.DocumentVisibleRect () ?? CGRect.Empty;
		/// <summary>The cursor shown over the document view.</summary>
		public virtual NSCursor DocumentCursor { get; set; }
		public virtual CGSize ContentSize => new CGSize (Frame.Width, Frame.Height);

		public virtual NSScroller VerticalScroller {
			get { return m_vertical ?? (m_vertical = new NSScroller ()); }
			set { m_vertical = value; }
		}

		public virtual NSScroller HorizontalScroller {
			get { return m_horizontal ?? (m_horizontal = new NSScroller ()); }
			set { m_horizontal = value; }
		}

		public virtual bool HasVerticalScroller { get; set; }
		public virtual bool HasHorizontalScroller { get; set; }
		public virtual bool HasHorizontalRuler { get; set; }
		public virtual bool AutohidesScrollers { get; set; }
		public virtual NSScrollerStyle ScrollerStyle { get; set; } = NSScroller.PreferredScrollerStyle;
		public virtual NSScrollerKnobStyle ScrollerKnobStyle { get; set; }
		public virtual NSScrollElasticity VerticalScrollElasticity { get; set; }
		public virtual NSBorderType BorderType { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual nfloat Magnification { get; set; } = 1;
		public virtual bool AutomaticallyAdjustsContentInsets { get; set; } = true;

		/// <summary>A new size tiles the clip view again.</summary>
		public override CGRect Frame {
			get { return base.Frame; }
			set {
				bool resized = base.Frame.Size != value.Size;
				base.Frame = value;
				if (resized)
					Tile ();
			}
		}

		/// <summary>As AppKit scrolls by the wheel: the clip view's bounds move by the event's deltas (lines of 10 points,
		/// AppKit's line scroll, or points where the deltas are precise), within the document view; the wheel turned
		/// towards the user (a negative delta) shows more of the document below.</summary>
		public override void ScrollWheel (NSEvent theEvent)
		{
			var doc = DocumentView;
			if (m_contentView == null || doc == null) {
				base.ScrollWheel (theEvent);
				return;
			}
			nfloat line = theEvent.HasPreciseScrollingDeltas ? 1 : 10;
			var b = m_contentView.Bounds;
			var d = doc.Frame;
			double x = Math.Max (d.X, Math.Min (d.Right - b.Width, b.X - theEvent.DeltaX * line));
			double y = Math.Max (d.Y, Math.Min (d.Bottom - b.Height, b.Y + (doc.IsFlipped ? -1 : 1) * theEvent.DeltaY * line));
			m_contentView.ScrollToPoint (new CGPoint (x, y));
		}

		/// <summary>The clip view fills the content size; as AppKit tiles a scroll view of a table with a header view, the
		/// header view is shown at the top in a clip view of its own, as high as it is (a header view of no height the 17
		/// points of AppKit's header cells) and as wide as the table, and the clip view fills the rest.</summary>
		public virtual void Tile ()
		{
			if (m_contentView == null)
				return;
			var table = DocumentView as NSTableView;
			var header = table?.HeaderView;
			nfloat h = header == null ? 0 : header.Frame.Height > 0 ? header.Frame.Height : 17;
			if (header != null) {
				if (m_headerClipView == null)
					m_headerClipView = new NSClipView ();
				if (m_headerClipView.Superview != this)
					AddSubview (m_headerClipView);
				header.Frame = new CGRect (0, 0, table.Frame.Width, h);
				m_headerClipView.Frame = new CGRect (0, IsFlipped ? 0 : ContentSize.Height - h, ContentSize.Width, h);
				if (m_headerClipView.DocumentView != header)
					m_headerClipView.DocumentView = header;
			} else
				m_headerClipView?.RemoveFromSuperview ();
			m_contentView.Frame = new CGRect (0, IsFlipped ? h : 0, ContentSize.Width, ContentSize.Height - h);
			if (header != null)
				ReflectScrolledClipView (m_contentView);
		}

		/// <summary>As AppKit does when the clip view's bounds move: the header view scrolls sideways with it.</summary>
		public virtual void ReflectScrolledClipView (NSClipView cView)
		{
			if (cView == m_contentView && m_headerClipView?.Superview == this)
				m_headerClipView.ScrollToPoint (new CGPoint (cView.Bounds.X, 0));
		}
	}
}
