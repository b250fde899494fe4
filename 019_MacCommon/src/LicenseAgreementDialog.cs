/*
 * Makes the agreement binding. Accept records acceptance, closes the panel and runs the optional
 * callback, while any close without acceptance terminates the application.
 */
using Mirilix.Apple.Resources;
using AppKit;
using Mirilix.MacCommon.Properties;
using ObjCRuntime;
using Foundation;
using System;
using System.Threading.Tasks;

namespace Mac.Common
{
	public class LicenseAgreementDialog : AgreementDialog
	{
		private bool _acceptedAgreement = false;

		public LicenseAgreementDialog(string pPathToAgreement, Func<Task> pCallback) : base(Resources.StrLicenseAgreement, pPathToAgreement, pCallback) 
		{

		}

		[Export("Accept")]
		public override void AcceptAgreement()
		{
			_acceptedAgreement = true;
			Close();

			if(_agreementCallback == null)
			{
				return;
			}
			else
			{
				_agreementCallback();
			}
		}

		[Export("Decline")]
		public override void DeclineAgreement()
		{
			Close();
		}

		protected override void DialogClosed()
		{
			base.DialogClosed();
			// Declining and closing the panel any other way both reach this point with the flag
			// still false, which quits the app.
			if(!_acceptedAgreement)
			{
				NSApplication.SharedApplication.Terminate(this);
			}
		}
	}
}
