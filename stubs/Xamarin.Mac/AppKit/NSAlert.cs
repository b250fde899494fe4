// Stand-in for Apple's AppKit (Xamarin.Mac): NSAlert.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>An alert keeps its texts and buttons; running it gives the response of the button a queued answer
	/// names (NSApplication.QueueAnswers), else of the first button.</summary>
	public class NSAlert : NSObject
	{
		readonly List<NSButton> m_buttons = new List<NSButton> ();
		NSButton m_suppression;

		public NSAlert () : base () { }
		protected NSAlert (NSObjectFlag t) : base (t) { }
		protected internal NSAlert (IntPtr handle) : base (handle) { }

		/// <summary>An alert with the message, the buttons whose titles are not empty (default first), and the informative
		/// text; as the old API does, its buttons answer 1 (default), 0 (alternate) and -1 (other).</summary>
		public static NSAlert WithMessage (string message, string defaultButton, string alternateButton, string otherButton, string full)
		{
			var a = new NSAlert { MessageText = message, InformativeText = full };
			a.AddButton (string.IsNullOrEmpty (defaultButton) ? "OK" : defaultButton).Tag = 1;
			if (!string.IsNullOrEmpty (alternateButton))
				a.AddButton (alternateButton).Tag = 0;
			if (!string.IsNullOrEmpty (otherButton))
				a.AddButton (otherButton).Tag = -1;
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

		nint Response ()
		{
			string answer = NSApplication.TakeQueuedAnswer ("Alert \"" + MessageText + "\"" + (string.IsNullOrEmpty (InformativeText) ? "" : " \"" + InformativeText + "\"") + " (" + string.Join (", ", m_buttons.ConvertAll (b => b.Title)) + "):");
			var button = m_buttons.Find (b => string.Equals (b.Title, answer, StringComparison.OrdinalIgnoreCase)) ?? (m_buttons.Count > 0 ? m_buttons[0] : null);
			return button != null ? button.Tag : (nint)(long)NSAlertButtonReturn.First;
		}

		public virtual nint RunModal () => Response ();

		public virtual void BeginSheet (NSWindow window) { }

		public virtual void BeginSheetForResponse (NSWindow window, Action<nint> onEnded)
		{
			onEnded?.Invoke (Response ());
		}
	}
}
