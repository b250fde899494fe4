// Stand-in for Apple's AppKit (Xamarin.Mac): NSClipView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Shows a part of its document view: the part starts at the clip view's bounds origin, which, as AppKit's
	/// constrainBoundsRect keeps it, stays within the document view.</summary>
	public class NSClipView : NSView
	{
		NSView m_documentView;
		NSObject m_documentFrameObserver;

		public NSClipView () : base () { }
		public NSClipView (CGRect frameRect) : base (frameRect) { }
		public NSClipView (NSCoder coder) : base (coder) { }
		protected NSClipView (NSObjectFlag t) : base (t) { }
		protected internal NSClipView (IntPtr handle) : base (handle) { }

		public virtual NSView DocumentView {
			get { return m_documentView; }
			set {
				m_documentView?.RemoveFromSuperview ();
				if (m_documentFrameObserver != null)
					NSNotificationCenter.DefaultCenter.RemoveObserver (m_documentFrameObserver);
				m_documentFrameObserver = null;
				m_documentView = value;
				if (value != null) {
					AddSubview (value);
					// as AppKit does, the clip view follows its document view's frame
					m_documentFrameObserver = NSNotificationCenter.DefaultCenter.AddObserver (FrameChangedNotification, n => Constrain (), value);
					Constrain ();
				}
				if (Superview is NSScrollView scrollView && scrollView.ContentView == this)
					scrollView.Tile ();
			}
		}

		/// <summary>As AppKit resizes a clip view: a table or a collection view in it is tiled to its new size, and the
		/// bounds kept within the document view.</summary>
		public override CGRect Frame {
			get { return base.Frame; }
			set {
				bool resized = base.Frame.Size != value.Size;
				base.Frame = value;
				if (resized) {
					(m_documentView as NSTableView)?.SizeToClipView ();
					(m_documentView as NSCollectionView)?.Tile ();
					Constrain ();
				}
			}
		}

		/// <summary>A new bounds origin is told to the scroll view (ReflectScrolledClipView), and a table shown in it
		/// makes the views of the rows that come into view.</summary>
		public override CGRect Bounds {
			get { return base.Bounds; }
			set {
				bool moved = base.Bounds != value;
				base.Bounds = value;
				if (moved) {
					(Superview as NSScrollView)?.ReflectScrolledClipView (this);
					(m_documentView as NSTableView)?.Tile ();
				}
			}
		}

		void Constrain ()
		{
			var b = Bounds;
			var c = ConstrainBoundsRect (b);
			if (c != b)
				Bounds = c;
		}

		/// <summary>As AppKit does: the bounds moved within the document view's frame; where the document view is
		/// smaller along an axis, the bounds start where it starts.</summary>
		public virtual CGRect ConstrainBoundsRect (CGRect proposedBounds)
		{
			if (m_documentView == null)
				return proposedBounds;
			var d = m_documentView.Frame;
			nfloat x = proposedBounds.Width >= d.Width ? d.X : (nfloat)Math.Max (d.X, Math.Min (d.Right - proposedBounds.Width, proposedBounds.X));
			nfloat y = proposedBounds.Height >= d.Height ? d.Y : (nfloat)Math.Max (d.Y, Math.Min (d.Bottom - proposedBounds.Height, proposedBounds.Y));
			return new CGRect (x, y, proposedBounds.Width, proposedBounds.Height);
		}

		public virtual bool DrawsBackground { get; set; } = true;
		public virtual bool CopiesOnScroll { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }

		public virtual CGRect DocumentVisibleRect ()
		{
			return Bounds;
		}

		public virtual CGRect DocumentRect => m_documentView?.Frame ?? Bounds;

		public override void ScrollPoint (CGPoint aPoint)
		{
			ScrollToPoint (aPoint);
		}

		public virtual void ScrollToPoint (CGPoint newOrigin)
		{
			Bounds = ConstrainBoundsRect (new CGRect (newOrigin.X, newOrigin.Y, Bounds.Width, Bounds.Height));
		}

	}
}
