/*
 * A row that shows a chosen PDF's path next to a Browse button. Browsing opens a panel limited to
 * pdf files. On confirmation, the path is stored in URL relative to the owning document, shown in
 * the label, and then OnFileSelected is raised.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;

using Mirilix.Apple.Resources;

using MacUIControls;
using Mirilix.PDF;

using Mirilix.PDF.Annots;
using Mirilix.Core.Graphics;

using Mirilix.PDF.Util;

namespace Mac.Common
{
	public class OpenFileFolderControl : NSView
	{
		public event Handler OnFileSelected;

		public Document Document { get; private set; }

		public BBLabel FilenameLabel { get; private set; }

		public NSButton BrowseButton { get; private set ; }

		public string URL { get; private set; }

		public OpenFileFolderControl(Document pDocument)
		{
			this.Document = pDocument;
			this.SetupFilename ();
			this.SetupBrowseButton ();
			this.SetupConstraints ();
		}

		void SetupConstraints ()
		{
			NSMutableDictionary metrics = NSMutableDictionary.FromObjectsAndKeys (
				new NSObject[] { this.FilenameLabel, this.BrowseButton },
				new NSObject[] { new NSString ("Name"), new NSString ("Browse") });

			NSLayoutConstraint[] constraints = NSLayoutConstraint.FromVisualFormat (@"|[Name]-[Browse]|", 0, null, metrics);

			this.AddConstraints (constraints);
		}

		void SetupFilename ()
		{
			this.FilenameLabel = new BBLabel (string.Empty);
			this.FilenameLabel.TranslatesAutoresizingMaskIntoConstraints = false;
			this.FilenameLabel.Bezeled = true;
			// Light gray, opaque background, 220 of 255 on each colour channel, for the bezeled
			// label.
			this.FilenameLabel.BackgroundColor = NSColor.FromDeviceRgba (220.0f / 255.0f, 220.0f / 255.0f, 220.0f / 255.0f, 1.0f);
			this.AddSubview (this.FilenameLabel);
		}

		void SetupBrowseButton ()
		{
			this.BrowseButton = new NSButton ();
			this.BrowseButton.TranslatesAutoresizingMaskIntoConstraints = false;
			this.BrowseButton.BezelStyle = NSBezelStyle.Rounded;
			this.BrowseButton.Title = Resources.StrBrowse;
			this.BrowseButton.Action = new Selector ("Browse");
			this.BrowseButton.Target = this;

			this.AddSubview (this.BrowseButton);
		}

		[Export("Browse")]
		void Browse ()
		{
			IBBOpenPanel openPanel = BBOpenPanel.OpenPanel;
			openPanel.AllowedFileTypes = new string[]{"pdf"};

			nint result = openPanel.RunModal();
			// A result of 1 counts as confirmation. Cancelling, or a missing URL, leaves URL and
			// the label unchanged.
			if (result == 1 && openPanel.Url != null) {
				this.URL = this.GetRelativePath (openPanel.Url.Path);
				this.FilenameLabel.StringValue = this.URL;

				if (this.OnFileSelected != null) {
					this.OnFileSelected ();
				}
			}

		}

		string GetRelativePath (string pPath)
		{
			Uri result = null;

			try {
				// The path is made relative to BaseFileName. With the base at /a/b/doc.pdf,
				// /a/b/c/x.pdf becomes c/x.pdf and /a/d/y.pdf becomes ../d/y.pdf.
				Uri baseUri = new Uri (this.Document.BaseFileName);
				Uri selectedUri = new Uri (pPath);

				result = baseUri.MakeRelativeUri (selectedUri);
			}
			catch (Exception) {
				// If either Uri cannot be built, the full selected path is returned unchanged.
				return pPath;
			}

			// MakeRelativeUri escapes characters such as spaces, so the result is decoded back to
			// a plain path.
			return WebUtil.BBUrlDecode (result.OriginalString);
		}
	}
}
