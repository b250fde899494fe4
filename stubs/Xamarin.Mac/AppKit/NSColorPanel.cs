// Stand-in for Apple's AppKit (Xamarin.Mac): NSColorPanel.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>The shared colour panel: its colour, mode, colour lists and the target and action it tells of a change.</summary>
	public class NSColorPanel : NSPanel
	{
		public static readonly NSString ColorChangedNotification = new NSString ("NSColorPanelColorDidChangeNotification");

		readonly List<NSColorList> m_lists = new List<NSColorList> ();
		NSColor m_color = NSColor.White;
		NSObject m_target;
		Selector m_action;

		public NSColorPanel () : base () { }
		protected NSColorPanel (NSObjectFlag t) : base (t) { }
		protected internal NSColorPanel (IntPtr handle) : base (handle) { }

		public static NSColorPanel SharedColorPanel { get; } = new NSColorPanel ();

		/// <summary>Setting the colour tells the target (through the action) and the observers of ColorChangedNotification.</summary>
		public virtual NSColor Color {
			get { return m_color; }
			set {
				m_color = value;
				NSControl.SendActionToTarget (m_action, m_target, this);
				NSNotificationCenter.DefaultCenter.PostNotification (new NSNotification (ColorChangedNotification, this, null));
			}
		}

		public virtual NSColorPanelMode Mode { get; set; }
		public virtual bool Continuous { get; set; } = true;

		public virtual void SetTarget (NSObject target) => m_target = target;
		public virtual void SetAction (Selector action) => m_action = action;
		public virtual void AttachColorList (NSColorList colorList) { if (!m_lists.Contains (colorList)) m_lists.Add (colorList); }
	}
}
