/*
 * Adds an always-enabled auxiliary command that opens the bundled keyboard shortcuts PDF. The
 * handler resolves the PDF path from the localized title for the current locale and opens it
 * through the shared document collection.
 */
using Mirilix.PDF.Framework;
using Mirilix.PDF.Framework.User;
using System;
using Mac.Common.User;
using Mirilix.Apple.Resources;
using Foundation;
using AppKit;
using Mirilix.Framework.Util;
using Mirilix.PDF.Util;
using Mirilix.MacCommon.Properties;
using static Mirilix.PDF.Documents;
using static Mirilix.Framework.Redline;
using PlatformCommon.Localization;

namespace Mac.Common
{
	public class ShowKeyboardShortcutsFeature : User.Feature
	{
		private const string KEYBOARD_SHORTCUTS_ENGLISH_NAME = "Keyboard Shortcuts";

		public ShowKeyboardShortcutsFeature() : base("ShowKeyboardShortcuts", string.Empty, Resources.StrKeyboardShortcuts, null, FeatureToolbarType.Auxiliary) { }

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void FeatureHandler(object sender, System.EventArgs e)
		{
			var pdfPath = LocalizationUtilities.GetLocalizedBundleResourcePath(Resources.StrKeyboardShortcuts, "pdf", ResourcesMac.PDFSubpath);
			if (pdfPath == null)
			{
				PDFUtil.Report.Err("Unable to find keyboard shortcuts pdf for current locale.");
				// When no resource matches the localized name, an error is logged and the English
				// name is tried instead, so the English PDF still opens if it is bundled.
				pdfPath = LocalizationUtilities.GetLocalizedBundleResourcePath(KEYBOARD_SHORTCUTS_ENGLISH_NAME, "pdf", ResourcesMac.PDFSubpath);
			}
			DocumentOpenResultEnu openResult = default(DocumentOpenResultEnu);
			Core.Documents.Open(pdfPath, ref openResult);
		}
	}
}
