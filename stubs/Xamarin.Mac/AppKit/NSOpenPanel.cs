// Stand-in for Apple's AppKit (Xamarin.Mac): NSOpenPanel.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>An open panel is answered as a save panel is; several paths, for a multiple choice, are separated by ';'.</summary>
	public class NSOpenPanel : NSSavePanel
	{
		NSUrl[] m_urls = new NSUrl[0];

		public NSOpenPanel () : base () { }
		protected NSOpenPanel (NSObjectFlag t) : base (t) { }
		protected internal NSOpenPanel (IntPtr handle) : base (handle) { }

		public static NSOpenPanel OpenPanel => new NSOpenPanel ();

		public virtual NSUrl[] Urls {
			get { return m_urls; }
			set { m_urls = value ?? new NSUrl[0]; Url = m_urls.Length > 0 ? m_urls[0] : null; }
		}

		public virtual bool CanChooseFiles { get; set; } = true;
		public virtual bool CanChooseDirectories { get; set; }
		public virtual bool AllowsMultipleSelection { get; set; }

		internal override bool HasChoice => m_urls.Length > 0;
		internal override NSUrl Unchosen => null;

		internal override void Choose (string answer)
		{
			var paths = string.IsNullOrWhiteSpace (answer) ? new string[0] : Array.ConvertAll (answer.Split (new[] { ';' }, StringSplitOptions.RemoveEmptyEntries), p => p.Trim ());
			if (paths.Length > 0 && Array.TrueForAll (paths, Offers))
				Urls = Array.ConvertAll (paths, p => NSUrl.FromFilename (p));
		}
	}
}
