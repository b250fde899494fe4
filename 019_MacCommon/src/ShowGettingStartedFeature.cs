/*
 * Adds an always-enabled auxiliary command that opens the bundled getting started PDF as a
 * document. The handler looks up the PDF by the localized title for the current locale. If no such
 * resource exists, it logs an error and tries again with the English name.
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
	public class ShowGettingStartedFeature : User.Feature
	{
		private const string GETTING_STARTED_ENGLISH_NAME = "Getting Started";

		public ShowGettingStartedFeature() : base("ShowGettingStarted", string.Empty, Resources.StrGettingStarted, null, FeatureToolbarType.Auxiliary) { }

		public override bool Enabled
		{
			get
			{ 
				return true; 
			}
		}

		protected override void FeatureHandler(object sender, System.EventArgs e)
		{
			var pdfPath = LocalizationUtilities.GetLocalizedBundleResourcePath(Resources.StrGettingStarted, "pdf", ResourcesMac.PDFSubpath);
			if(pdfPath == null)
			{
				PDFUtil.Report.Err("Unable to find getting started pdf for current locale.");
				// For example, a locale that has no translated file falls back to the resource
				// with the English name.
				pdfPath = LocalizationUtilities.GetLocalizedBundleResourcePath(GETTING_STARTED_ENGLISH_NAME, "pdf", ResourcesMac.PDFSubpath);
			}
			DocumentOpenResultEnu openResult = default(DocumentOpenResultEnu);
			Core.Documents.Open(pdfPath, ref openResult);
		}
	}
}
