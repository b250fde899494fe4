// Stand-in for Apple's AppKit (Xamarin.Mac): NSSavePanel.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Running a panel with no URL set asks for the path: a queued answer (NSApplication.QueueAnswers), else the
	/// next line of standard input in the command loop; an empty answer, or none, cancels, and so does a path of a type
	/// the panel does not allow.</summary>
	public class NSSavePanel : NSPanel
	{
		public NSSavePanel () : base () { }
		protected NSSavePanel (NSObjectFlag t) : base (t) { }
		protected internal NSSavePanel (IntPtr handle) : base (handle) { }

		public static NSSavePanel SavePanel => new NSSavePanel ();

		NSUrl m_url;

		/// <summary>As AppKit's: the path chosen, else (the panel cancelled) its directory (the user's documents folder
		/// when none is set) joined with its name field, given the first allowed type's extension when it has none allowed.</summary>
		public virtual NSUrl Url {
			get { return m_url ?? Unchosen; }
			set { m_url = value; }
		}

		internal virtual NSUrl Unchosen => NSUrl.FromFilename (System.IO.Path.Combine (DirectoryUrl?.Path ?? Directory
			?? System.IO.Path.Combine (NSFileManager.HomeDirectory, "Documents"), NameFieldStringValue ?? string.Empty)
			+ (string.IsNullOrEmpty (NameFieldStringValue) || Offers (NameFieldStringValue) ? string.Empty : "." + AllowedFileTypes [0]));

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

		internal virtual bool HasChoice => m_url != null;

		public virtual nint RunModal ()
		{
			if (!HasChoice)
				Choose (NSApplication.SharedApplication.ReadInputLine ((Message ?? Prompt ?? "Choose a path") + " (an empty line cancels):"));
			return HasChoice ? (nint)(long)NSModalResponse.OK : (nint)(long)NSModalResponse.Cancel;
		}

		internal virtual void Choose (string answer)
		{
			if (!string.IsNullOrWhiteSpace (answer) && Offers (answer.Trim ()))
				Url = NSUrl.FromFilename (answer.Trim ());
		}

		/// <summary>As AppKit does, a panel with allowed file types offers only files of those types (by extension, in any case).</summary>
		internal bool Offers (string path) => AllowedFileTypes == null || AllowedFileTypes.Length == 0
			|| Array.Exists (AllowedFileTypes, t => string.Equals (t, System.IO.Path.GetExtension (path).TrimStart ('.'), StringComparison.OrdinalIgnoreCase));

		public virtual void BeginSheet (NSWindow window, Action<nint> onComplete) => onComplete?.Invoke (RunModal ());
	}
}
