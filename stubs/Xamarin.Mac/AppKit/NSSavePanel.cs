// Stand-in for Apple's AppKit (Xamarin.Mac): NSSavePanel.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>With no one to choose, a save panel is cancelled unless its URL was set beforehand (as a test does).</summary>
	public class NSSavePanel : NSPanel
	{
		public NSSavePanel () : base () { }
		protected NSSavePanel (NSObjectFlag t) : base (t) { }
		protected internal NSSavePanel (IntPtr handle) : base (handle) { }

		public static NSSavePanel SavePanel => new NSSavePanel ();

		public virtual NSUrl Url { get; set; }
		public virtual string Prompt { get; set; }
		public virtual string Message { get; set; }
		public virtual string NameFieldStringValue { get; set; }
		public virtual string Directory { get; set; }
		public virtual string Filename => Url?.Path;
		public virtual NSUrl DirectoryUrl { get; set; }
		public virtual string[] AllowedFileTypes { get; set; }
		public virtual bool CanCreateDirectories { get; set; } = true;
		public virtual bool ExtensionHidden { get; set; }
		public virtual NSOpenSavePanelDelegate Delegate { get; set; }

		internal virtual bool HasChoice => Url != null;

		public virtual nint RunModal () => HasChoice ? (nint)(long)NSModalResponse.OK : (nint)(long)NSModalResponse.Cancel;

		public virtual void BeginSheet (NSWindow window, Action<nint> onComplete) => onComplete?.Invoke (RunModal ());
	}
}
