// Stand-in for Apple's AppKit (Xamarin.Mac): NSWindow.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A window keeps its content view and controller, title, frame, style and key/visible state; nothing is shown.</summary>
	public class NSWindow : NSResponder
	{
		static readonly List<NSWindow> s_windows = new List<NSWindow> ();
		static NSWindow s_keyWindow, s_mainWindow;

		readonly List<NSWindow> m_children = new List<NSWindow> ();
		NSView m_contentView;
		NSViewController m_contentViewController;
		NSResponder m_firstResponder;
		CGRect m_frame;

		public NSWindow () : base () { m_contentView = NewContentView (); }
		public NSWindow (NSCoder coder) : base () { m_contentView = NewContentView (); }
		protected NSWindow (NSObjectFlag t) : base (t) { m_contentView = NewContentView (); }
		protected internal NSWindow (IntPtr handle) : base (handle) { m_contentView = NewContentView (); }

		public NSWindow (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation) : base ()
		{
			m_frame = contentRect;
			StyleMask = aStyle;
			m_contentView = NewContentView ();
		}

		public NSWindow (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation, NSScreen screen)
			: this (contentRect, aStyle, bufferingType, deferCreation)
		{
			Screen = screen;
		}

		NSView NewContentView ()
		{
			var v = new NSView (new CGRect (0, 0, m_frame.Width, m_frame.Height));
			v.SetWindow (this);
			return v;
		}

		internal static NSWindow CurrentKeyWindow => s_keyWindow;
		internal static NSWindow CurrentMainWindow => s_mainWindow;

		public static bool AllowsAutomaticWindowTabbing { get; set; } = true;

		public event EventHandler WillClose;
		public event EventHandler DidBecomeKey;
		public event EventHandler DidResignKey;
		public event EventHandler DidBecomeMain;
		public event EventHandler DidResignMain;
		public event EventHandler DidResize;
		public event EventHandler DidMove;
		public event EventHandler WillEnterFullScreen;
		public event EventHandler DidEnterFullScreen;
		public event EventHandler WillExitFullScreen;
		public event EventHandler DidExitFullScreen;
		public event EventHandler DidMiniaturize;
		public event EventHandler DidDeminiaturize;
		public event EventHandler DidChangeScreen;

		/// <summary>Asked before the window closes by PerformClose; false keeps it open.</summary>
		public NSObjectPredicate WindowShouldClose { get; set; }

		public virtual NSWindowDelegate Delegate { get; set; }
		public virtual NSObject WeakDelegate { get { return Delegate; } set { Delegate = value as NSWindowDelegate; } }

		public virtual NSView ContentView {
			get { return m_contentView; }
			set {
				// as AppKit does, in a shown window the views that leave and enter are told so
				bool shown = IsVisible && value != m_contentView;
				var old = m_contentView;
				if (shown)
					old?.TellAppearance (false, false);
				old?.SetWindow (null);
				if (shown)
					old?.TellAppearance (false, true);
				m_contentView = value;
				value?.RemoveFromSuperview ();
				if (shown)
					value?.TellAppearance (true, false);
				value?.SetWindow (this);
				if (shown)
					value?.TellAppearance (true, true);
			}
		}

		/// <summary>As AppKit does, the window takes the controller's view as its content, at the least size the view's
		/// constraints allow (its frame's where they decide none).</summary>
		public virtual NSViewController ContentViewController {
			get { return m_contentViewController; }
			set {
				m_contentViewController = value;
				if (value?.View is NSView view) {
					var fitting = NSLayoutEngine.LeastFitting (view);
					var size = new CGSize (fitting.Width >= 0 ? fitting.Width : view.Frame.Width, fitting.Height >= 0 ? fitting.Height : view.Frame.Height);
					ContentView = view;
					SetContentSize (size);
				} else if (value != null)
					ContentView = null;
			}
		}

		public virtual NSWindowController WindowController { get; set; }
		public virtual string Title { get; set; } = string.Empty;
		public virtual NSWindowStyle StyleMask { get; set; }
		public virtual NSWindowLevel Level { get; set; }
		public virtual NSWindowCollectionBehavior CollectionBehavior { get; set; }
		public virtual NSWindowTitleVisibility TitleVisibility { get; set; }
		public virtual bool TitlebarAppearsTransparent { get; set; }
		public virtual NSAppearance Appearance { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool IsOpaque { get; set; } = true;
		public virtual nfloat AlphaValue { get; set; } = 1;
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }
		public virtual string FrameAutosaveName { get; set; }
		public virtual NSToolbar Toolbar { get; set; }
		/// <summary>The screen set on the window, else the one screen there is.</summary>
		public virtual NSScreen Screen { get { return m_screen ?? NSScreen.MainScreen; } set { m_screen = value; } }
		NSScreen m_screen;
		public virtual NSWindow ParentWindow { get; set; }
		public virtual nint WindowNumber => s_windows.IndexOf (this) + 1;
		internal static NSWindow WithNumber (nint number) => number > 0 && number <= s_windows.Count ? s_windows[(int)number - 1] : null;
		public virtual CGPoint MouseLocationOutsideOfEventStream { get; set; }
		NSButtonCell m_defaultButtonCell;
		/// <summary>The cell set, else, as AppKit takes it, that of the window's shown button whose key equivalent is Return.</summary>
		public virtual NSButtonCell DefaultButtonCell {
			get { return m_defaultButtonCell ?? ReturnButton (ContentView)?.Cell; }
			set { m_defaultButtonCell = value; }
		}

		static NSButton ReturnButton (NSView view) => view == null || view.Hidden ? null
			: view is NSButton button && button.KeyEquivalent == "\r" ? button : view.Subviews.Select (ReturnButton).FirstOrDefault (b => b != null);
		public virtual bool IsVisible { get; set; }
		public virtual bool IsMiniaturized { get; set; }
		public virtual bool IsFullScreen => (StyleMask & NSWindowStyle.FullScreenWindow) != 0;
		public virtual bool IsKeyWindow => s_keyWindow == this;
		public virtual NSWindow AttachedSheet { get; internal set; }
		public virtual bool ViewsNeedDisplay { get; set; }
		public virtual NSWindow SheetParent { get; internal set; }

		public virtual CGRect Frame {
			get { return m_frame; }
		}

		/// <summary>A rect in the window's coordinates, moved by the window's origin on the screen.</summary>
		public virtual CGRect ConvertRectToScreen (CGRect aRect)
		{
			var f = Frame;
			return new CGRect (aRect.X + f.X, aRect.Y + f.Y, aRect.Width, aRect.Height);
		}

		/// <summary>The frame is put on whole pixels (one per point here), as AppKit places windows.</summary>
		public virtual void SetFrame (CGRect frameRect, bool display)
		{
			frameRect = new CGRect (Math.Round (frameRect.X), Math.Round (frameRect.Y), Math.Round (frameRect.Width), Math.Round (frameRect.Height));
			m_frame = frameRect;
			if (m_contentView != null)
				m_contentView.Frame = new CGRect (0, 0, frameRect.Width, frameRect.Height);
			DidResize?.Invoke (this, EventArgs.Empty);
		}

		public virtual void SetFrame (CGRect frameRect, bool display, bool animate)
		{
			SetFrame (frameRect, display);
		}

		public virtual void SetContentSize (CGSize aSize)
		{
			SetFrame (new CGRect (m_frame.X, m_frame.Y, aSize.Width, aSize.Height), true);
		}

		/// <summary>Moves the window so that its top-left corner is at the point (screen coordinates, y up).</summary>
		public virtual void SetFrameTopLeftPoint (CGPoint point)
		{
			SetFrame (new CGRect (point.X, point.Y - m_frame.Height, m_frame.Width, m_frame.Height), true);
			DidMove?.Invoke (this, EventArgs.Empty);
		}

		public virtual void SetFrameOrigin (CGPoint point)
		{
			SetFrame (new CGRect (point.X, point.Y, m_frame.Width, m_frame.Height), true);
			DidMove?.Invoke (this, EventArgs.Empty);
		}

		public virtual void Center () { }
		public virtual bool SetFrameUsingName (string name) { return false; }

		public virtual CGPoint ConvertBaseToScreen (CGPoint aPoint) => new CGPoint (aPoint.X + m_frame.X, aPoint.Y + m_frame.Y);
		public virtual CGPoint ConvertScreenToBase (CGPoint aPoint) => new CGPoint (aPoint.X - m_frame.X, aPoint.Y - m_frame.Y);

		public virtual NSResponder FirstResponder => m_firstResponder ?? this;

		/// <summary>A key event and a change of the modifier keys go to the first responder, a right-click and a scroll wheel
		/// event to the view under it; as AppKit does, a left mouse down makes a shown window that can be key the key window
		/// and goes to the view under it, and the drags and the mouse up that follow go to that same view; a mouse move goes
		/// to the tracking areas it crosses or moves in.</summary>
		public virtual void SendEvent (NSEvent theEvent)
		{
			if (theEvent.Type == NSEventType.LeftMouseDown && IsVisible && CanBecomeKeyWindow)
				MakeKeyWindow ();
			if (theEvent.Type == NSEventType.KeyDown)
				FirstResponder.KeyDown (theEvent);
			else if (theEvent.Type == NSEventType.FlagsChanged)
				FirstResponder.FlagsChanged (theEvent);
			else if (theEvent.Type == NSEventType.KeyUp)
				FirstResponder.KeyUp (theEvent);
			else if (theEvent.Type == NSEventType.RightMouseDown)
				ContentView?.HitTest (theEvent.LocationInWindow)?.RightMouseDown (theEvent);
			else if (theEvent.Type == NSEventType.ScrollWheel)
				ContentView?.HitTest (theEvent.LocationInWindow)?.ScrollWheel (theEvent);
			else if (theEvent.Type == NSEventType.LeftMouseDown)
				(m_mouseView = ContentView?.HitTest (theEvent.LocationInWindow))?.MouseDown (theEvent);
			else if (theEvent.Type == NSEventType.LeftMouseDragged)
				m_mouseView?.MouseDragged (theEvent);
			else if (theEvent.Type == NSEventType.LeftMouseUp) {
				var view = m_mouseView;
				m_mouseView = null;
				view?.MouseUp (theEvent);
			} else if (theEvent.Type == NSEventType.MouseMoved)
				TrackMouse (theEvent);
		}

		NSView m_mouseView;
		readonly List<NSTrackingArea> m_mouseInside = new List<NSTrackingArea> ();

		/// <summary>As AppKit tracks a mouse move over the window's shown views: the owner of each active tracking area that
		/// asks for them is told that the mouse left it (mouseExited:) or came into it (mouseEntered:), and that it moved
		/// inside it (mouseMoved:); an area taken away from its view is forgotten, as AppKit tells its owner nothing.</summary>
		void TrackMouse (NSEvent theEvent)
		{
			var areas = new List<(NSTrackingArea Area, bool Inside)> ();
			AddTrackingAreas (ContentView, theEvent.LocationInWindow, areas);
			m_mouseInside.RemoveAll (a => !areas.Any (x => x.Area == a));
			foreach (var (area, inside) in areas) {
				var owner = area.Owner as NSResponder;
				if ((area.Options & NSTrackingAreaOptions.MouseEnteredAndExited) != 0 && inside != m_mouseInside.Contains (area)) {
					if (inside) {
						m_mouseInside.Add (area);
						owner?.MouseEntered (theEvent);
					} else {
						m_mouseInside.Remove (area);
						owner?.MouseExited (theEvent);
					}
				}
				if (inside && (area.Options & NSTrackingAreaOptions.MouseMoved) != 0)
					owner?.MouseMoved (theEvent);
			}
		}

		/// <summary>The active tracking areas of the shown view and the views below it (those active in the key window only
		/// while this is key), each with whether the point in the window is in its rectangle (the view's visible one where it asks so).</summary>
		void AddTrackingAreas (NSView view, CGPoint point, List<(NSTrackingArea, bool)> areas)
		{
			if (view == null || view.Hidden)
				return;
			var local = view.ConvertPointFromView (point, null);
			foreach (var area in view.TrackingAreas ())
				if ((area.Options & (NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.ActiveInActiveApp)) != 0 || IsKeyWindow)
					areas.Add ((area, ((area.Options & NSTrackingAreaOptions.InVisibleRect) != 0 ? view.VisibleRect () : area.Rect).Contains (local)));
			foreach (var v in view.Subviews)
				AddTrackingAreas (v, point, areas);
		}

		/// <summary>As AppKit's window takes the keys its responders pass on: Return or Enter (without Command) presses the
		/// enabled default button; Tab and Shift-Tab select the key view after and before the first responder (with none,
		/// the first and the last).</summary>
		public override void KeyDown (NSEvent theEvent)
		{
			string chars = theEvent.Characters ?? string.Empty;
			if ((chars == "\r" || chars == "\u0003") && (theEvent.ModifierFlags & NSEventModifierMask.CommandKeyMask) == 0
				&& DefaultButtonCell is NSButtonCell button && button.Enabled)
				button.PerformClick (this);
			else if (chars == "\t" || chars == "\u0019")
				SelectKeyView (FirstResponder as NSView, chars == "\t");
			else
				base.KeyDown (theEvent);
		}

		/// <summary>As AppKit does: a key equivalent goes down the content view's tree (NSView.PerformKeyEquivalent).</summary>
		public override bool PerformKeyEquivalent (NSEvent theEvent) => ContentView?.PerformKeyEquivalent (theEvent) == true;

		/// <summary>The frontmost shown window whose frame holds the point of the screen.</summary>
		internal static NSWindow At (CGPoint screenPoint) => s_windows.FirstOrDefault (w => w.IsVisible && w.Frame.Contains (screenPoint));

		internal void ForgetFirstResponder () => m_firstResponder = null;

		public virtual bool MakeFirstResponder (NSResponder aResponder)
		{
			if (m_firstResponder == aResponder)
				return true;
			// as AppKit does, the window is the first responder while the old one resigns
			var old = m_firstResponder;
			m_firstResponder = null;
			if (old != null && !old.ResignFirstResponder ()) {
				m_firstResponder = old;
				return false;
			}
			if (aResponder != null && !aResponder.BecomeFirstResponder ())
				return false;
			m_firstResponder = aResponder;
			return true;
		}

		/// <summary>As AppKit's field beginning an edit makes its field editor first responder, with no second
		/// becomeFirstResponder: the one before resigns (a refusal keeps it), and the responder given takes the keys.</summary>
		internal void TakeFirstResponder (NSResponder aResponder)
		{
			var old = m_firstResponder;
			m_firstResponder = null;
			m_firstResponder = old == null || old == aResponder || old.ResignFirstResponder () ? aResponder : old;
		}

		/// <summary>As AppKit's own key view loop goes where the window sets none: the editable text field or text view after (else
		/// before) the view, of the window's shown fields in reading order (top to bottom, then left to right), round from
		/// the last to the first, becomes first responder.</summary>
		internal void SelectKeyView (NSView aView, bool forward)
		{
			var fields = new List<NSView> ();
			AddKeyViews (ContentView, fields);
			fields = fields.OrderByDescending (f => f.ConvertRectToView (f.Bounds, null).GetMaxY ()).ThenBy (f => f.ConvertRectToView (f.Bounds, null).X).ToList ();
			int i = fields.IndexOf (aView);
			if (i < 0 && !forward)
				i = fields.Count;
			if (fields.Count > 0)
				MakeFirstResponder (fields [(i + (forward ? 1 : -1) + fields.Count) % fields.Count]);
		}

		static void AddKeyViews (NSView view, List<NSView> fields)
		{
			if (view == null || view.Hidden)
				return;
			if (view is NSTextField field && field.Editable && field.Enabled || view is NSText text && text.AcceptsFirstResponder ())
				fields.Add (view);
			foreach (var v in view.Subviews)
				AddKeyViews (v, fields);
		}

		/// <summary>As AppKit shows a window: it comes to the front and its views are displayed; shown now, its views'
		/// controllers are told that they will appear, and then that they did, and a window that is its own first responder
		/// makes the first view of its key view loop first responder (so a new window's or popover's first field takes the
		/// keys; a window shown before that becomes key again keeps its first responder, itself too).</summary>
		public virtual void OrderFront (NSObject sender)
		{
			bool showing = !IsVisible;
			if (showing)
				ContentView?.TellAppearance (true, false);
			s_windows.Remove (this);
			s_windows.Insert (0, this);
			IsVisible = true;
			Display ();
			if (showing)
				ContentView?.TellAppearance (true, true);
			if (showing && m_firstResponder == null)
				SelectKeyView (null, true);
		}

		/// <summary>Hidden now, the window's views' controllers are told that they will disappear, and then that they did.</summary>
		public virtual void OrderOut (NSObject sender)
		{
			bool hiding = IsVisible;
			if (hiding)
				ContentView?.TellAppearance (false, false);
			s_windows.Remove (this);
			IsVisible = false;
			if (s_keyWindow == this)
				s_keyWindow = null;
			if (hiding)
				ContentView?.TellAppearance (false, true);
		}

		public virtual void MakeKeyWindow ()
		{
			if (s_keyWindow == this)
				return;
			var old = s_keyWindow;
			s_keyWindow = this;
			old?.ResignKeyWindow ();
			BecomeKeyWindow ();
		}

		public virtual void MakeMainWindow ()
		{
			if (s_mainWindow == this)
				return;
			var old = s_mainWindow;
			s_mainWindow = this;
			old?.DidResignMain?.Invoke (old, EventArgs.Empty);
			DidBecomeMain?.Invoke (this, EventArgs.Empty);
		}

		public virtual void BecomeKeyWindow ()
		{
			DidBecomeKey?.Invoke (this, EventArgs.Empty);
			Delegate?.DidBecomeKey (new NSNotification ("NSWindowDidBecomeKeyNotification", this, null));
		}
		public virtual void ResignKeyWindow () { DidResignKey?.Invoke (this, EventArgs.Empty); }
		public virtual bool CanBecomeKeyWindow => true;
		public virtual bool CanBecomeMainWindow => true;

		public virtual void MakeKeyAndOrderFront (NSObject sender)
		{
			OrderFront (sender);
			if (CanBecomeKeyWindow)
				MakeKeyWindow ();
			if (CanBecomeMainWindow)
				MakeMainWindow ();
		}

		public virtual void AddChildWindow (NSWindow childWin, NSWindowOrderingMode place)
		{
			if (!m_children.Contains (childWin))
				m_children.Add (childWin);
			childWin.ParentWindow = this;
		}

		public virtual void RemoveChildWindow (NSWindow childWin)
		{
			m_children.Remove (childWin);
			if (childWin.ParentWindow == this)
				childWin.ParentWindow = null;
		}

		/// <summary>Asks WindowShouldClose (then the delegate's WindowShouldClose) and closes unless refused.</summary>
		public virtual void PerformClose (NSObject sender)
		{
			if (WindowShouldClose != null && !WindowShouldClose (sender))
				return;
			if (Delegate != null && !Delegate.WindowShouldClose (sender))
				return;
			Close ();
		}

		public virtual void Close ()
		{
			WillClose?.Invoke (this, EventArgs.Empty);
			Delegate?.WillClose (new NSNotification ("NSWindowWillCloseNotification", this, null));
			OrderOut (this);
			if (s_mainWindow == this)
				s_mainWindow = null;
			ParentWindow?.RemoveChildWindow (this);
		}

		CGRect? m_unzoomedFrame;

		/// <summary>As AppKit zooms a window: it fills its screen (which has no menu bar or Dock here), and zoomed, it
		/// goes back to the frame it had.</summary>
		public virtual void Zoom (NSObject sender)
		{
			if (m_unzoomedFrame != null && m_frame == Screen.Frame) {
				SetFrame (m_unzoomedFrame.Value, true);
				m_unzoomedFrame = null;
			} else {
				m_unzoomedFrame = m_frame;
				SetFrame (Screen.Frame, true);
			}
		}

		[Export ("performZoom:")]
		public virtual void PerformZoom (NSObject sender) => Zoom (sender);

		/// <summary>As AppKit puts a window in the Dock: it is no longer shown or key, and DidMiniaturize is told.</summary>
		[Export ("performMiniaturize:")]
		public virtual void PerformMiniaturize (NSObject sender) => Miniaturize (sender);

		public virtual void Miniaturize (NSObject sender)
		{
			if (IsMiniaturized)
				return;
			IsMiniaturized = true;
			IsVisible = false;
			if (s_keyWindow == this) {
				s_keyWindow = null;
				ResignKeyWindow ();
			}
			DidMiniaturize?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>Back from the Dock, the window is shown in front and key again, and DidDeminiaturize is told.</summary>
		public virtual void Deminiaturize (NSObject sender)
		{
			if (!IsMiniaturized)
				return;
			IsMiniaturized = false;
			MakeKeyAndOrderFront (sender);
			DidDeminiaturize?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>The shown windows, back to front, for Bring All to Front.</summary>
		internal static NSWindow[] Shown => s_windows.Where (w => w.IsVisible).Reverse ().ToArray ();

		public virtual void ToggleFullScreen (NSObject sender)
		{
			if (IsFullScreen) {
				WillExitFullScreen?.Invoke (this, EventArgs.Empty);
				StyleMask &= ~NSWindowStyle.FullScreenWindow;
				DidExitFullScreen?.Invoke (this, EventArgs.Empty);
			} else {
				WillEnterFullScreen?.Invoke (this, EventArgs.Empty);
				StyleMask |= NSWindowStyle.FullScreenWindow;
				DidEnterFullScreen?.Invoke (this, EventArgs.Empty);
			}
		}

		readonly Dictionary<NSWindowButton, NSButton> m_standardButtons = new Dictionary<NSWindowButton, NSButton> ();

		/// <summary>The title-bar button of that kind, one per window, kept in the content view's place of the frame.</summary>
		public virtual NSButton StandardWindowButton (NSWindowButton b)
		{
			if (!m_standardButtons.TryGetValue (b, out var button)) {
				m_standardButtons[b] = button = new NSButton ();
				m_titleBar.AddSubview (button);
			}
			return button;
		}

		readonly NSView m_titleBar = new NSView ();

		/// <summary>The views that need their constraints updated get UpdateConstraints, the window grows to the size its
		/// content's constraints need, as AppKit's window takes it (its top-left corner kept), then the content view and
		/// all its subviews draw.</summary>
		public virtual void Display ()
		{
			ViewsNeedDisplay = false;
			ContentView?.UpdateConstraintsForSubtreeIfNeeded ();
			if (ContentView != null) {
				var need = NSLayoutEngine.LeastFitting (ContentView);
				nfloat width = (nfloat)Math.Max (m_frame.Width, need.Width), height = (nfloat)Math.Max (m_frame.Height, need.Height);
				if (width > m_frame.Width || height > m_frame.Height)
					SetFrame (new CGRect (m_frame.X, m_frame.Y + m_frame.Height - height, width, height), true);
			}
			ContentView?.Display ();
		}

		/// <summary>A view of the shown window asked for display or for its constraints to be updated: once the main loop
		/// comes round, as the run loop's display pass does, the window updates the constraints of the views that need
		/// it, then displays the views that need it.</summary>
		internal void ViewNeedsDisplay ()
		{
			if (m_displayPosted || !IsVisible)
				return;
			m_displayPosted = true;
			MainLoop.Post (() => {
				m_displayPosted = false;
				if (IsVisible) {
					ContentView?.UpdateConstraintsForSubtreeIfNeeded ();
					ContentView?.DisplayIfNeeded ();
				}
			});
		}

		bool m_displayPosted;
		public virtual void Update () { }
		public virtual void ResetCursorRects () { }

		/// <summary>A posted event is sent to the window when the main loop comes round, in the order posted.</summary>
		public virtual void PostEvent (NSEvent theEvent, bool atStart) => MainLoop.Post (() => SendEvent (theEvent));

		// Dragging destination: the pasteboard types the window accepts.
		readonly List<string> m_draggedTypes = new List<string> ();
		public virtual void RegisterForDraggedTypes (string[] newTypes)
		{
			if (newTypes == null)
				return;
			foreach (string t in newTypes)
				if (!m_draggedTypes.Contains (t))
					m_draggedTypes.Add (t);
		}
	}
}
