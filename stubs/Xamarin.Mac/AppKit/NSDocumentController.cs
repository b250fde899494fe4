// Stand-in for Apple's AppKit (Xamarin.Mac): NSDocumentController.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Keeps the recent documents, most recent first.</summary>
	public class NSDocumentController : NSObject
	{
		readonly List<NSUrl> m_recent = new List<NSUrl> ();

		public NSDocumentController () : base () { }
		protected NSDocumentController (NSObjectFlag t) : base (t) { }
		protected internal NSDocumentController (IntPtr handle) : base (handle) { }

		public static NSDocumentController SharedDocumentController { get; } = new NSDocumentController ();

		public virtual nint MaximumRecentDocumentCount { get; set; } = 10;

		public virtual void NoteNewRecentDocumentURL (NSUrl url)
		{
			if (url == null)
				return;
			m_recent.RemoveAll (u => u.Equals (url));
			m_recent.Insert (0, url);
			if (m_recent.Count > MaximumRecentDocumentCount)
				m_recent.RemoveRange ((int)MaximumRecentDocumentCount, m_recent.Count - (int)MaximumRecentDocumentCount);
		}

	}
}
