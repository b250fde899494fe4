/*
 * Adds an always-enabled auxiliary command that shows the bundled EULA text file in a
 * LicenseAgreementDialog run modally.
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
	public class ShowRevuMacEULAFeature : User.Feature
	{
		public ShowRevuMacEULAFeature() : base("ShowRevuMacEULA", string.Empty, Resources.StrViewRevuMacEULA, null, FeatureToolbarType.Auxiliary) { }

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The bundled EULA text file, against which its acceptance is recorded.
		/// </summary>
		public string EULAPath
		{
			get { return NSBundle.MainBundle.PathForResource(ResourcesMac.ValviDorEULA, "txt"); }
		}

		protected override void FeatureHandler(object sender, System.EventArgs e)
		{
			var eulaPath = NSBundle.MainBundle.PathForResource(ResourcesMac.ValviDorEULA, "txt");
			// No callback is passed, so Accept only closes the dialog. Decline, or closing without
			// accepting, terminates the application even when the dialog was opened from this
			// command, because LicenseAgreementDialog quits on any unaccepted close.
			var agreementDialog = new LicenseAgreementDialog(eulaPath, null);
			agreementDialog.RunModal();
		}
	}
}
