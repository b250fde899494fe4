// Stand-in for Apple's AppKit (Xamarin.Mac): NSClipView.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Shows a part of its document view: the part starts at the clip view's bounds origin.</summary>
	public class NSClipView : NSView
	{
		NSView m_documentView;

		public NSClipView () : base () { }
		public NSClipView (CGRect frameRect) : base (frameRect) { }
		public NSClipView (NSCoder coder) : base (coder) { }
		protected NSClipView (NSObjectFlag t) : base (t) { }
		protected internal NSClipView (IntPtr handle) : base (handle) { }

		public virtual NSView DocumentView {
			get { return m_documentView; }
			set {
				m_documentView?.RemoveFromSuperview ();
				m_documentView = value;
				if (value != null)
					AddSubview (value);
			}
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
			Bounds = new CGRect (newOrigin.X, newOrigin.Y, Bounds.Width, Bounds.Height);
		}

	}
}
