// Stand-in for Apple's AppKit (Xamarin.Mac): NSDocumentController.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Keeps the recent documents, most recent first, in the user defaults, and shows them in the main
	/// menu's Open Recent submenu (the menu a nib marks systemMenu="recentDocuments"): choosing one opens it through
	/// the application delegate, as AppKit does for an application without NSDocument.</summary>
	public class NSDocumentController : NSObject
	{
		const string RecentKey = "NSRecentDocuments";

		List<NSUrl> m_recent;
		NSMenu m_recentMenu;

		public NSDocumentController () : base () { }
		protected NSDocumentController (NSObjectFlag t) : base (t) { }
		protected internal NSDocumentController (IntPtr handle) : base (handle) { }

		public static NSDocumentController SharedDocumentController { get; } = new NSDocumentController ();

		public virtual nint MaximumRecentDocumentCount { get; set; } = 10;

		List<NSUrl> Recent => m_recent ??= NSArray.FromArray<NSString> (NSUserDefaults.StandardUserDefaults[RecentKey] as NSArray)?
			.Select (u => NSUrl.FromFilename (u.ToString ())).ToList () ?? new List<NSUrl> ();

		public virtual NSUrl[] RecentDocumentUrls => Recent.ToArray ();

		public virtual void NoteNewRecentDocumentURL (NSUrl url)
		{
			if (url == null)
				return;
			Recent.RemoveAll (u => u.Equals (url));
			Recent.Insert (0, url);
			if (Recent.Count > MaximumRecentDocumentCount)
				Recent.RemoveRange ((int)MaximumRecentDocumentCount, Recent.Count - (int)MaximumRecentDocumentCount);
			Changed ();
		}

		[Export ("clearRecentDocuments:")]
		public virtual void ClearRecentDocuments (NSObject sender)
		{
			Recent.Clear ();
			Changed ();
		}

		/// <summary>The Open Recent submenu the main nib marks; its own items (Clear Menu) stay below the documents.</summary>
		internal NSMenu RecentMenu {
			get { return m_recentMenu; }
			set {
				m_recentMenu = value;
				foreach (var item in value.Items.Where (i => i.Action?.Name == "clearRecentDocuments:"))
					item.Target = this;
				Fill ();
			}
		}

		void Changed ()
		{
			NSUserDefaults.StandardUserDefaults[RecentKey] = NSArray.FromStrings (Recent.Select (u => u.Path).ToArray ());
			Fill ();
		}

		void Fill ()
		{
			if (m_recentMenu == null)
				return;
			foreach (var item in m_recentMenu.Items.Where (i => i.RepresentedObject is NSUrl || i.IsSeparatorItem && i.Tag == -1))
				m_recentMenu.RemoveItem (item);
			int index = 0;
			foreach (var url in Recent) {
				var item = new NSMenuItem (url.LastPathComponent, (s, e) => NSApplication.SharedApplication.Delegate?.OpenFile (NSApplication.SharedApplication, url.Path)) { RepresentedObject = url };
				m_recentMenu.InsertItem (item, index++);
			}
			if (index > 0 && m_recentMenu.Count > index) {
				var separator = NSMenuItem.SeparatorItem;
				separator.Tag = -1;
				m_recentMenu.InsertItem (separator, index);
			}
		}
	}
}
