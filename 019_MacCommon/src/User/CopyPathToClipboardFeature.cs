/*
 * Copies the active document's path to the pasteboard as text. It uses the document's remote path
 * when the document has a DMS document with a remote path set, and the local file name otherwise.
 */
using System;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using Foundation;
using AppKit;
using Mirilix.PDF.Framework.User;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;

namespace Mac.Common.User
{
	public class CopyPathToClipboardFeature : Feature
	{
		public CopyPathToClipboardFeature () : 
		base ("CopyPathToClipboard", string.Empty, Resources.StrFeatureCopyPathToClipboard, null, FeatureToolbarType.None)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			String path = null;
			Document document = AApplicationMac.Core.ActiveDocumentContext.Document;

			// Both checks are needed: a DMS document whose RemoteFilePath is null falls back to
			// FileName.
			if (document.DMSDocument != null && document.DMSDocument.RemoteFilePath != null) {
				path = document.DMSDocument.RemoteFilePath;
			} else {
				path = document.FileName;
			}

			AApplicationMac.Core.Pasteboard.SetText (path);
		}
	}
}
