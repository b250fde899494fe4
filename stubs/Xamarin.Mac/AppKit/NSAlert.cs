// Stand-in for Apple's AppKit (Xamarin.Mac): NSAlert.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>An alert keeps its texts and buttons; with no one to answer it, running it gives the first button's response.</summary>
	public class NSAlert : NSObject
	{
		readonly List<NSButton> m_buttons = new List<NSButton> ();
		NSButton m_suppression;

		public NSAlert () : base () { }
		protected NSAlert (NSObjectFlag t) : base (t) { }
		protected internal NSAlert (IntPtr handle) : base (handle) { }

		/// <summary>An alert with the message, the buttons whose titles are not empty (default first), and the informative text.</summary>
		public static NSAlert WithMessage (string message, string defaultButton, string alternateButton, string otherButton, string full)
		{
			var a = new NSAlert { MessageText = message, InformativeText = full };
			a.AddButton (string.IsNullOrEmpty (defaultButton) ? "OK" : defaultButton);
			if (!string.IsNullOrEmpty (alternateButton))
				a.AddButton (alternateButton);
			if (!string.IsNullOrEmpty (otherButton))
				a.AddButton (otherButton);
			return a;
		}

		public virtual string MessageText { get; set; } = string.Empty;
		public virtual string InformativeText { get; set; } = string.Empty;
		public virtual NSAlertStyle AlertStyle { get; set; }
		public virtual NSImage Icon { get; set; }
		public virtual bool ShowsSuppressionButton { get; set; }
		public virtual NSWindow Window { get; } = new NSPanel ();
		public virtual NSButton[] Buttons => m_buttons.ToArray ();

		public virtual NSButton SuppressionButton {
			get {
				if (m_suppression == null) {
					m_suppression = new NSButton ();
					m_suppression.SetButtonType (NSButtonType.Switch);
				}
				return m_suppression;
			}
		}

		/// <summary>Adds a button; its tag is the response it gives (First, Second, Third, then on).</summary>
		public virtual NSButton AddButton (string title)
		{
			var b = new NSButton { Title = title, Tag = (nint)((long)NSAlertButtonReturn.First + m_buttons.Count) };
			m_buttons.Add (b);
			return b;
		}

		nint FirstResponse => m_buttons.Count > 0 ? m_buttons[0].Tag : (nint)(long)NSAlertButtonReturn.First;

		public virtual nint RunModal () => FirstResponse;

		public virtual void BeginSheet (NSWindow window) { }

		public virtual void BeginSheetForResponse (NSWindow window, Action<nint> onEnded)
		{
			onEnded?.Invoke (FirstResponse);
		}
	}
}
