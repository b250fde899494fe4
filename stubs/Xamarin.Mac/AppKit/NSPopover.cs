// Stand-in for Apple's AppKit (Xamarin.Mac): NSPopover.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A popover keeps its content controller and size and whether it is shown; shown, its content view is in a
	/// window of its own, ordered front beside the positioning rect, at its preferred edge, that becomes key (its fields
	/// take the keys) and on close leaves it and gives key back to the window that had it; showing and closing tell its
	/// delegate. A transient or semi-transient one closes, as its delegate allows, at a press in another window and at
	/// Escape that nothing in its window took.</summary>
	public class NSPopover : NSResponder
	{
		public static readonly NSString WillShowNotification = new NSString ("NSPopoverWillShowNotification");
		public static readonly NSString DidShowNotification = new NSString ("NSPopoverDidShowNotification");
		public static readonly NSString WillCloseNotification = new NSString ("NSPopoverWillCloseNotification");
		public static readonly NSString DidCloseNotification = new NSString ("NSPopoverDidCloseNotification");

		public NSPopover () : base () { }
		public NSPopover (NSCoder coder) : base () { }
		protected NSPopover (NSObjectFlag t) : base (t) { }
		protected internal NSPopover (IntPtr handle) : base (handle) { }

		public event EventHandler WillShow;
		public event EventHandler DidShow;
		public event EventHandler WillClose;
		public event EventHandler DidClose;

		public virtual NSViewController ContentViewController { get; set; }
		public virtual CGSize ContentSize { get; set; }
		public virtual NSPopoverBehavior Behavior { get; set; }
		public virtual NSPopoverAppearance Appearance { get; set; }
		public virtual bool Animates { get; set; } = true;
		public virtual NSPopoverDelegate Delegate { get; set; }
		public virtual bool Shown { get; private set; }
		/// <summary>The window the content view is in while the popover is shown.</summary>
		NSWindow m_window;
		NSWindow m_keyBefore;
		/// <summary>The positioning view's window, whose child window the popover's is while it is shown.</summary>
		NSWindow m_parent;
		static readonly List<NSPopover> s_shown = new List<NSPopover> ();

		/// <summary>As AppKit closes a transient popover when the user presses the mouse outside it (NSApplication.SendEvent).</summary>
		internal static void PressedIn (NSWindow window)
		{
			foreach (var popover in s_shown.Where (p => p.Behavior != NSPopoverBehavior.ApplicationDefined && p.m_window != window).ToList ())
				popover.PerformClose (null);
		}

		void Tell (NSString name, EventHandler handler, Action<NSNotification> toDelegate)
		{
			var n = new NSNotification (name, this, null);
			handler?.Invoke (this, EventArgs.Empty);
			toDelegate (n);
			NSNotificationCenter.DefaultCenter.PostNotification (n);
		}

		public virtual void Show (CGRect relativePositioningRect, NSView positioningView, NSRectEdge preferredEdge)
		{
			if (Shown)
				return;
			Tell (WillShowNotification, WillShow, n => Delegate?.WillShow (n));
			var view = ContentViewController?.View;
			var size = ContentSize.Width > 0 && ContentSize.Height > 0 ? ContentSize : view?.Frame.Size ?? CGSize.Empty;
			var at = positioningView?.Window?.ConvertRectToScreen (positioningView.ConvertRectToView (relativePositioningRect.IsEmpty ? positioningView.Bounds : relativePositioningRect, null)) ?? CGRect.Empty;
			nfloat x = preferredEdge == NSRectEdge.MaxXEdge ? at.GetMaxX () : at.GetMidX () - size.Width / 2;
			nfloat y = preferredEdge == NSRectEdge.MaxYEdge ? at.GetMaxY () : preferredEdge == NSRectEdge.MinYEdge ? at.Y - size.Height : at.GetMidY () - size.Height / 2;
			m_window = new NSWindow { ContentView = view, NextResponder = this };
			m_window.SetFrame (new CGRect (x, y, size.Width, size.Height), true);
			m_window.OrderFront (this);
			m_keyBefore = NSWindow.CurrentKeyWindow;
			m_parent = positioningView?.Window;
			m_window.MakeKeyWindow ();
			Shown = true;
			s_shown.Add (this);
			Tell (DidShowNotification, DidShow, n => Delegate?.DidShow (n));
		}

		/// <summary>As AppKit removes the popover's child window: the parent window's first responder, a view in the
		/// popover, is given up (the parent window is its own first responder then).</summary>
		public virtual void Close ()
		{
			if (!Shown)
				return;
			Tell (WillCloseNotification, WillClose, n => Delegate?.WillClose (n));
			if (m_parent?.FirstResponder is NSView inside && inside.Window == m_window)
				m_parent.MakeFirstResponder (null);
			bool wasKey = m_window.IsKeyWindow;
			m_window.OrderOut (this);
			if (wasKey && m_keyBefore != null && m_keyBefore.IsVisible)
				m_keyBefore.MakeKeyWindow ();
			m_keyBefore = m_parent = null;
			m_window.ContentView = null;
			m_window = null;
			Shown = false;
			s_shown.Remove (this);
			Tell (DidCloseNotification, DidClose, n => Delegate?.DidClose (n));
		}

		/// <summary>As AppKit's popover window takes Escape (cancelOperation:) passed up from its responders.</summary>
		public override void KeyDown (NSEvent theEvent)
		{
			if (theEvent.Characters == "\u001b" && Behavior != NSPopoverBehavior.ApplicationDefined)
				PerformClose (this);
			else
				base.KeyDown (theEvent);
		}

		public virtual void PerformClose (NSObject sender)
		{
			if (Delegate == null || Delegate.ShouldClose (this))
				Close ();
		}
	}
}
