// Stand-in for Apple's AppKit (Xamarin.Mac): NSView.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A view keeps its frame, bounds, subviews, superview, constraints, tracking areas and layer; nothing is drawn.</summary>
	public class NSView : NSResponder
	{
		public static readonly NSString FrameChangedNotification = new NSString ("NSViewFrameDidChangeNotification");
		public static readonly NSString BoundsChangedNotification = new NSString ("NSViewBoundsDidChangeNotification");

		readonly List<NSView> m_subviews = new List<NSView> ();
		readonly List<NSLayoutConstraint> m_constraints = new List<NSLayoutConstraint> ();
		readonly List<NSTrackingArea> m_trackingAreas = new List<NSTrackingArea> ();
		readonly List<string> m_draggedTypes = new List<string> ();
		CGRect m_frame;
		CGRect? m_bounds;
		bool m_wantsLayer;
		CALayer m_layer;
		NSWindow m_window;

		public NSView () : base () { }
		public NSView (CGRect frameRect) : base () { m_frame = frameRect; }
		public NSView (NSCoder coder) : base () { }
		protected NSView (NSObjectFlag t) : base (t) { }
		protected internal NSView (IntPtr handle) : base (handle) { }

		/// <summary>A change of frame is told to the observers of FrameChangedNotification (from this view); a change of
		/// size changes the bounds' size as much, grows or shrinks the subviews whose autoresizing mask says so and lays
		/// out the views its constraints name.</summary>
		public virtual CGRect Frame {
			get { return m_frame; }
			set {
				bool changed = !m_frame.Equals (value);
				nfloat dw = value.Width - m_frame.Width, dh = value.Height - m_frame.Height;
				m_frame = value;
				if (dw != 0 || dh != 0) {
					if (m_bounds != null)
						m_bounds = new CGRect (m_bounds.Value.X, m_bounds.Value.Y, m_bounds.Value.Width + dw, m_bounds.Value.Height + dh);
					foreach (var v in m_subviews.Where (v => v.TranslatesAutoresizingMaskIntoConstraints).ToArray ()) {
						var mask = v.AutoresizingMask;
						if ((mask & (NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable)) != 0)
							v.Frame = new CGRect (v.Frame.X, v.Frame.Y,
								(mask & NSViewResizingMask.WidthSizable) != 0 ? v.Frame.Width + dw : v.Frame.Width,
								(mask & NSViewResizingMask.HeightSizable) != 0 ? v.Frame.Height + dh : v.Frame.Height);
					}
					NSLayoutEngine.Layout (this);
				}
				if (changed)
					NSNotificationCenter.DefaultCenter.PostNotification (new NSNotification (FrameChangedNotification, this, null));
			}
		}

		/// <summary>The bounds are the frame's size at the origin until set; a change set is told to the observers of BoundsChangedNotification.</summary>
		public virtual CGRect Bounds {
			get { return m_bounds ?? new CGRect (0, 0, Frame.Width, Frame.Height); }
			set {
				bool changed = !Bounds.Equals (value);
				m_bounds = value;
				if (changed)
					NSNotificationCenter.DefaultCenter.PostNotification (new NSNotification (BoundsChangedNotification, this, null));
			}
		}

		public virtual void SetFrameSize (CGSize newSize) => Frame = new CGRect (Frame.X, Frame.Y, newSize.Width, newSize.Height);
		public virtual void SetFrameOrigin (CGPoint newOrigin) => Frame = new CGRect (newOrigin.X, newOrigin.Y, Frame.Width, Frame.Height);

		public virtual NSView[] Subviews {
			get { return m_subviews.ToArray (); }
			set {
				foreach (var v in m_subviews.ToArray ())
					v.RemoveFromSuperview ();
				if (value != null)
					foreach (var v in value)
						AddSubview (v);
			}
		}

		public virtual NSView Superview { get; private set; }

		/// <summary>The window of the view: the one whose content it is, else its superview's.</summary>
		public virtual NSWindow Window {
			get { return m_window ?? Superview?.Window; }
		}

		internal void SetWindow (NSWindow window)
		{
			WillMoveToWindow (window);
			m_window = window;
			MovedToWindow ();
		}

		/// <summary>As AppKit tells the view, and every view below it, once, that it moved to a window (a view the
		/// view adds as it is told, a table its rows, is told by AddSubview).</summary>
		void MovedToWindow ()
		{
			var subviews = m_subviews.ToArray ();
			if (m_needsUpdateConstraints)
				Window?.ViewNeedsDisplay ();
			ViewDidMoveToWindow ();
			foreach (var v in subviews)
				v.MovedToWindow ();
		}

		/// <summary>As AppKit tells the view, and every view below it, the window it is about to move to (null: it leaves its window).</summary>
		void WillMoveToWindow (NSWindow window)
		{
			ViewWillMoveToWindow (window);
			foreach (var v in m_subviews.ToArray ())
				v.WillMoveToWindow (window);
		}

		/// <summary>The view controller whose view this is.</summary>
		internal NSViewController ViewController { get; set; }

		/// <summary>As AppKit tells the view controllers of the view and the views below it that they enter (appear) or
		/// leave a shown window: the view's own first, then those below it, those its controller adds as it is told included.</summary>
		internal void TellAppearance (bool appear, bool did)
		{
			ViewController?.TellAppearance (appear, did);
			foreach (var v in m_subviews.ToArray ())
				v.TellAppearance (appear, did);
		}

		public virtual NSScrollView EnclosingScrollView {
			get {
				for (var v = Superview; v != null; v = v.Superview)
					if (v is NSScrollView s)
						return s;
				return null;
			}
		}

		/// <summary>As AppKit chains responders: the superview, and above the content view its window.</summary>
		public override NSResponder NextResponder {
			get { return base.NextResponder ?? (NSResponder)Superview ?? m_window; }
			set { base.NextResponder = value; }
		}

		bool m_hidden;
		/// <summary>As AppKit does, a view unhidden is told so (ViewDidUnhide) with the views below it that are not hidden; a
		/// stack view that holds it places its views again (it detaches hidden ones).</summary>
		public virtual bool Hidden {
			get { return m_hidden; }
			set {
				bool unhidden = m_hidden && !value, changed = m_hidden != value;
				m_hidden = value;
				if (unhidden)
					Unhidden ();
				if (changed)
					(Superview as NSStackView)?.Arrange ();
			}
		}

		void Unhidden ()
		{
			ViewDidUnhide ();
			foreach (var v in m_subviews.Where (v => !v.Hidden).ToArray ())
				v.Unhidden ();
		}

		public virtual nfloat AlphaValue { get; set; } = 1;
		public virtual string ToolTip { get; set; }
		public virtual string Identifier { get; set; }
		public virtual nint Tag { get; set; }
		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;
		public virtual NSViewResizingMask AutoresizingMask { get; set; }
		bool m_needsDisplay;
		/// <summary>A view of a shown window that needs display is displayed by its window when the main loop comes round.</summary>
		public virtual bool NeedsDisplay {
			get { return m_needsDisplay; }
			set {
				m_needsDisplay = value;
				if (value)
					Window?.ViewNeedsDisplay ();
			}
		}
		public virtual bool NeedsLayout { get; set; }
		bool m_needsUpdateConstraints;
		/// <summary>As AppKit does, a view that needs its constraints updated gets UpdateConstraints before the next
		/// layout pass: its window's, when the main loop comes round, or LayoutSubtreeIfNeeded.</summary>
		public virtual bool NeedsUpdateConstraints {
			get { return m_needsUpdateConstraints; }
			set {
				m_needsUpdateConstraints = value;
				if (value)
					Window?.ViewNeedsDisplay ();
			}
		}

		/// <summary>The views below first, then this one: each that needs it gets UpdateConstraints.</summary>
		internal void UpdateConstraintsForSubtreeIfNeeded ()
		{
			foreach (var v in m_subviews.ToArray ())
				v.UpdateConstraintsForSubtreeIfNeeded ();
			if (m_needsUpdateConstraints) {
				m_needsUpdateConstraints = false;
				UpdateConstraints ();
			}
		}
		public virtual NSViewLayerContentsRedrawPolicy LayerContentsRedrawPolicy { get; set; }
		public virtual NSShadow Shadow { get; set; }
		public virtual NSAppearance Appearance { get; set; }
		public virtual NSUserInterfaceLayoutDirection UserInterfaceLayoutDirection { get; set; }
		public virtual NSFocusRingType FocusRingType { get; set; }
		public virtual bool AcceptsTouchEvents { get; set; }
		public virtual bool IsFlipped { get { return false; } }
		public virtual bool IsOpaque { get { return false; } }

		/// <summary>Setting WantsLayer gives the view a backing layer made by MakeBackingLayer.</summary>
		public virtual bool WantsLayer {
			get { return m_wantsLayer; }
			set {
				m_wantsLayer = value;
				if (value && m_layer == null)
					m_layer = MakeBackingLayer ();
			}
		}

		public virtual CALayer Layer {
			get { return m_layer; }
			set { m_layer = value; }
		}

		public virtual CALayer MakeBackingLayer ()
		{
			return new CALayer ();
		}


		public virtual bool IsMouseInRect (CGPoint aPoint, CGRect aRect) => aRect.Contains (aPoint);

		// no intrinsic metric (-1) in either direction
		public virtual CGSize IntrinsicContentSize {
			get { return new CGSize (-1, -1); }
		}

		/// <summary>As AppKit does when a view's natural size changes: the views above it that hold constraints lay out
		/// again, the outermost first.</summary>
		public virtual void InvalidateIntrinsicContentSize ()
		{
			var holders = new List<NSView> ();
			for (var v = Superview; v != null; v = v.Superview)
				if (v.m_constraints.Count > 0)
					holders.Insert (0, v);
			foreach (var holder in holders)
				NSLayoutEngine.Layout (holder);
		}

		/// <summary>As AppKit gives it: the least size the view's constraints allow it, with what it holds at least its
		/// natural size, and at least its own natural size.</summary>
		public virtual CGSize FittingSize {
			get {
				var least = LeastSize;
				return new CGSize (Math.Max (0, least.Width), Math.Max (0, least.Height));
			}
		}

		/// <summary>The least size the view's constraints allow it (with what it holds at least its natural size) and at least
		/// its own natural size; -1 along an axis where neither decides one.</summary>
		internal CGSize LeastSize {
			get {
				var (fitting, own) = (NSLayoutEngine.LeastFitting (this), IntrinsicContentSize);
				return new CGSize (Math.Max (fitting.Width, own.Width), Math.Max (fitting.Height, own.Height));
			}
		}

		public virtual void AddSubview (NSView aView)
		{
			if (aView == null)
				return;
			// a view already held is only brought to the front: it keeps the constraints that name it, as AppKit does
			if (aView.Superview == this && m_subviews.Remove (aView)) {
				m_subviews.Add (aView);
				return;
			}
			aView.RemoveFromSuperview ();
			bool shown = Window?.IsVisible == true;
			if (shown)
				aView.TellAppearance (true, false);
			if (Window != null)
				aView.WillMoveToWindow (Window);
			m_subviews.Add (aView);
			aView.Superview = this;
			DidAddSubview (aView);
			aView.ViewDidMoveToSuperview ();
			if (Window != null)
				aView.MovedToWindow ();
			if (shown)
				aView.TellAppearance (true, true);
		}

		public virtual void AddSubview (NSView aView, NSWindowOrderingMode place, NSView otherView)
		{
			AddSubview (aView);
			m_subviews.Remove (aView);
			int i = otherView == null ? -1 : m_subviews.IndexOf (otherView);
			if (place == NSWindowOrderingMode.Below)
				m_subviews.Insert (i < 0 ? 0 : i, aView);
			else if (i < 0)
				m_subviews.Add (aView);
			else
				m_subviews.Insert (i + 1, aView);
		}

		public virtual void RemoveFromSuperview ()
		{
			var parent = Superview;
			if (parent == null)
				return;
			bool shown = Window?.IsVisible == true;
			if (shown)
				TellAppearance (false, false);
			// as AppKit does, a view that leaves its window stops being its first responder: the window becomes it
			if (Window?.FirstResponder is NSView first && first.IsDescendantOf (this))
				Window.ForgetFirstResponder ();
			if (Window != null)
				WillMoveToWindow (null);
			parent.WillRemoveSubview (this);
			parent.m_subviews.Remove (this);
			// constraints held by the old superview that name this view go with it
			parent.m_constraints.RemoveAll (c => c.FirstItem == this || c.SecondItem == this);
			Superview = null;
			if (shown)
				TellAppearance (false, true);
		}

		/// <summary>Puts newView where oldView stands among the subviews, and takes oldView out.</summary>
		public virtual void ReplaceSubviewWith (NSView oldView, NSView newView)
		{
			if (oldView?.Superview != this)
				return;
			AddSubview (newView, NSWindowOrderingMode.Below, oldView);
			oldView.RemoveFromSuperview ();
		}

		public virtual void RemoveFromSuperviewWithoutNeedingDisplay ()
		{
			RemoveFromSuperview ();
		}

		public virtual bool IsDescendantOf (NSView aView)
		{
			for (var v = this; v != null; v = v.Superview)
				if (v == aView)
					return true;
			return false;
		}

		public virtual void DidAddSubview (NSView subview) { }
		public virtual void WillRemoveSubview (NSView subview) { }
		public virtual void ViewDidMoveToSuperview () { }
		public virtual void ViewWillMoveToWindow (NSWindow newWindow) { }
		public virtual void ViewDidMoveToWindow () { }
		public virtual void ViewDidUnhide () { }
		public virtual void PrepareForReuse () { }

		// Constraints: kept, and their equalities solved by NSLayoutEngine when one is added or the view resized.
		public virtual NSLayoutConstraint[] Constraints {
			get { return m_constraints.ToArray (); }
		}

		public virtual void AddConstraint (NSLayoutConstraint constraint)
		{
			if (constraint != null && !m_constraints.Contains (constraint)) {
				m_constraints.Add (constraint);
				constraint.Owner = this;
				NSLayoutEngine.Layout (this);
			}
		}

		public virtual void AddConstraints (params NSLayoutConstraint[] constraints)
		{
			if (constraints != null)
				foreach (var c in constraints)
					AddConstraint (c);
		}

		public virtual void RemoveConstraint (NSLayoutConstraint constraint)
		{
			if (constraint != null && m_constraints.Remove (constraint))
				constraint.Owner = null;
		}

		public virtual void RemoveConstraints (NSLayoutConstraint[] constraints)
		{
			if (constraints != null)
				foreach (var c in constraints)
					RemoveConstraint (c);
		}

		public virtual void SetContentHuggingPriorityForOrientation (float priority, NSLayoutConstraintOrientation orientation) { }

		public virtual void SetContentCompressionResistancePriority (float priority, NSLayoutConstraintOrientation orientation) { }

		public NSLayoutXAxisAnchor TrailingAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.Trailing);
		public NSLayoutXAxisAnchor LeftAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.Left);
		public NSLayoutXAxisAnchor RightAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.Right);
		public NSLayoutXAxisAnchor CenterXAnchor => new NSLayoutXAxisAnchor (this, NSLayoutAttribute.CenterX);
		public NSLayoutYAxisAnchor BottomAnchor => new NSLayoutYAxisAnchor (this, NSLayoutAttribute.Bottom);
		public NSLayoutYAxisAnchor CenterYAnchor => new NSLayoutYAxisAnchor (this, NSLayoutAttribute.CenterY);
		public NSLayoutDimension WidthAnchor => new NSLayoutDimension (this, NSLayoutAttribute.Width);
		public NSLayoutDimension HeightAnchor => new NSLayoutDimension (this, NSLayoutAttribute.Height);

		public virtual void Layout () { }
		public virtual void LayoutSubtreeIfNeeded () { UpdateConstraintsForSubtreeIfNeeded (); NeedsLayout = false; }
		public virtual void UpdateConstraints () { }

		// Tracking areas.
		public virtual NSTrackingArea[] TrackingAreas ()
		{
			return m_trackingAreas.ToArray ();
		}

		public virtual void AddTrackingArea (NSTrackingArea trackingArea)
		{
			if (trackingArea != null && !m_trackingAreas.Contains (trackingArea))
				m_trackingAreas.Add (trackingArea);
		}

		public virtual void RemoveTrackingArea (NSTrackingArea trackingArea)
		{
			m_trackingAreas.Remove (trackingArea);
		}

		public virtual void UpdateTrackingAreas () { }
		public virtual void ResetCursorRects () { }
		public virtual void AddCursorRect (CGRect aRect, NSCursor cursor) { }
		public virtual void DiscardCursorRects () { }

		// Drawing: nothing is drawn.
		public virtual void DrawRect (CGRect dirtyRect) { }
		/// <summary>In a window, the view draws its bounds and then its visible subviews draw theirs, into a context
		/// that draws nothing.</summary>
		public virtual void Display ()
		{
			NeedsDisplay = false;
			if (Window == null || Hidden)
				return;
			var previous = NSGraphicsContext.CurrentContext;
			NSGraphicsContext.CurrentContext = new NSGraphicsContext (new CGContext (), IsFlipped);
			try {
				DrawRect (Bounds);
			} finally {
				NSGraphicsContext.CurrentContext = previous;
			}
			foreach (var v in m_subviews.ToArray ())
				v.Display ();
		}

		/// <summary>The view displays if it needs to, else its subviews that need to.</summary>
		public virtual void DisplayIfNeeded ()
		{
			if (NeedsDisplay)
				Display ();
			else
				foreach (var v in m_subviews.ToArray ())
					v.DisplayIfNeeded ();
		}
		public virtual void SetNeedsDisplayInRect (CGRect invalidRect) { NeedsDisplay = true; }
		// Tooltip rectangles, by the tag AddToolTip hands out.
		readonly Dictionary<nint, (CGRect Rect, NSObject Owner)> m_toolTips = new Dictionary<nint, (CGRect, NSObject)> ();
		nint m_nextToolTipTag = 1;

		public virtual nint AddToolTip (CGRect rect, NSObject owner, IntPtr userData)
		{
			nint tag = m_nextToolTipTag++;
			m_toolTips [tag] = (rect, owner);
			return tag;
		}

		public virtual void RemoveToolTip (nint tag) => m_toolTips.Remove (tag);
		public virtual void RemoveAllToolTips () => m_toolTips.Clear ();

		public virtual void LockFocus () { }
		public virtual void UnlockFocus () { }

		// Geometry: a view's origin in window coordinates is the sum of its and its superviews' frame origins.
		CGPoint OriginInWindow ()
		{
			nfloat x = 0, y = 0;
			for (var v = this; v != null; v = v.Superview) {
				x += v.Frame.X - (v == this ? 0 : v.Bounds.X);
				y += v.Frame.Y - (v == this ? 0 : v.Bounds.Y);
			}
			return new CGPoint (x - Bounds.X, y - Bounds.Y);
		}

		public virtual CGPoint ConvertPointFromView (CGPoint aPoint, NSView aView)
		{
			var from = aView == null ? new CGPoint (0, 0) : aView.OriginInWindow ();
			var to = OriginInWindow ();
			return new CGPoint (aPoint.X + from.X - to.X, aPoint.Y + from.Y - to.Y);
		}

		public virtual CGPoint ConvertPointToView (CGPoint aPoint, NSView aView)
		{
			if (aView != null)
				return aView.ConvertPointFromView (aPoint, this);
			var o = OriginInWindow ();
			return new CGPoint (aPoint.X + o.X, aPoint.Y + o.Y);
		}

		public virtual CGRect ConvertRectFromView (CGRect aRect, NSView aView)
		{
			var p = ConvertPointFromView (new CGPoint (aRect.X, aRect.Y), aView);
			return new CGRect (p.X, p.Y, aRect.Width, aRect.Height);
		}

		public virtual CGRect ConvertRectToView (CGRect aRect, NSView aView)
		{
			var p = ConvertPointToView (new CGPoint (aRect.X, aRect.Y), aView);
			return new CGRect (p.X, p.Y, aRect.Width, aRect.Height);
		}

		static bool Contains (CGRect r, CGPoint p)
		{
			return p.X >= r.X && p.Y >= r.Y && p.X < r.X + r.Width && p.Y < r.Y + r.Height;
		}

		/// <summary>The deepest visible view under the point (given in the superview's coordinates).</summary>
		public virtual NSView HitTest (CGPoint aPoint)
		{
			if (Hidden || !Contains (Frame, aPoint))
				return null;
			var local = new CGPoint (aPoint.X - Frame.X + Bounds.X, aPoint.Y - Frame.Y + Bounds.Y);
			for (int i = m_subviews.Count - 1; i >= 0; i--) {
				var hit = m_subviews[i].HitTest (local);
				if (hit != null)
					return hit;
			}
			return this;
		}

		/// <summary>As AppKit's: the part of the bounds shown through the clip views the view is in.</summary>
		public virtual CGRect VisibleRect ()
		{
			var r = Bounds;
			for (var v = Superview; v != null; v = v.Superview)
				if (v is NSClipView)
					r = CGRect.Intersect (r, ConvertRectFromView (v.Bounds, v));
			return r;
		}

		public virtual bool ScrollRectToVisible (CGRect aRect) { return false; }
		/// <summary>As AppKit's scrollPoint: the closest clip view the view is in scrolls so the point (in the view's
		/// coordinates) is at its bounds origin.</summary>
		public virtual void ScrollPoint (CGPoint aPoint)
		{
			for (var v = Superview; v != null; v = v.Superview)
				if (v is NSClipView clip) {
					clip.ScrollToPoint (clip.ConvertPointFromView (aPoint, this));
					return;
				}
		}
		public virtual CGRect AdjustScroll (CGRect newVisible) { return newVisible; }

		// Printing: no pages of its own.
		public virtual bool KnowsPageRange (ref NSRange aRange) { return false; }
		public virtual CGRect RectForPage (nint pageNumber) { return Bounds; }

		public virtual NSMenu MenuForEvent (NSEvent theEvent) { return Menu; }

		/// <summary>As AppKit does: a right-click shows the view's menu for the event, if it has one, else goes up the chain.</summary>
		public override void RightMouseDown (NSEvent theEvent)
		{
			var menu = MenuForEvent (theEvent);
			if (menu != null)
				NSMenu.PopUpContextMenu (menu, theEvent, this);
			else
				base.RightMouseDown (theEvent);
		}

		/// <summary>As AppKit does: a key equivalent goes to the subviews in turn (each asks its own); the first that takes it ends it.</summary>
		public override bool PerformKeyEquivalent (NSEvent theEvent) => Subviews.Any (v => v.PerformKeyEquivalent (theEvent));

		public virtual void WillOpenMenu (NSMenu menu, NSEvent theEvent) { }
		public virtual void DidCloseMenu (NSMenu menu, NSEvent theEvent) { }
		public virtual bool AcceptsFirstMouse (NSEvent theEvent) { return false; }

		// Dragging destination.
		public virtual void RegisterForDraggedTypes (string[] newTypes)
		{
			if (newTypes != null)
				m_draggedTypes.AddRange (newTypes.Where (t => !m_draggedTypes.Contains (t)));
		}

		public virtual void RegisterForDraggedTypes (NSString[] newTypes)
		{
			RegisterForDraggedTypes (newTypes?.Select (t => t?.ToString ()).ToArray ());
		}
		[Export ("registerForDraggedTypes:")]
		void RegisterForDraggedTypesArray (NSArray newTypes) => RegisterForDraggedTypes (NSArray.FromArray<NSString> (newTypes));

		public virtual void UnregisterDraggedTypes () { m_draggedTypes.Clear (); }
		// Dragging source: no drag session runs here, so starting a drag changes nothing.
		public virtual void DragImage (NSImage anImage, CGPoint viewLocation, CGSize initialOffset, NSEvent theEvent, NSPasteboard pboard, NSObject sourceObj, bool slideFlag) { }
		public virtual NSDragOperation DraggingEntered (NSDraggingInfo sender) { return NSDragOperation.None; }
		public virtual NSDragOperation DraggingUpdated (NSDraggingInfo sender) { return NSDragOperation.None; }
		public virtual void DraggingExited (NSDraggingInfo sender) { }
		public virtual bool PrepareForDragOperation (NSDraggingInfo sender) { return true; }
		public virtual bool PerformDragOperation (NSDraggingInfo sender) { return false; }
		public virtual NSDragOperation DraggingSourceOperationMaskForLocal (bool flag) { return NSDragOperation.None; }
	}
}
