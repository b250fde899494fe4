/*
 * Implements the IFormUtility dialogs for macOS: message boxes go to an injected IAlerter, and
 * each GetOpenFile call returns a new MacOpenFile for file selection.
 */
using System;

using Mirilix.PDF.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;

using Foundation;
using AppKit;
using ValviDor.Model.Core.Interfaces;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Util;

namespace Mac.Common
{
	public class MacFormUtility : IFormUtility
	{
		private IAlerter _alerter;

		public MacFormUtility(IAlerter pAlerter)
		{
			_alerter = pAlerter;
		}

		public IOpenFile GetOpenFile()
		{
			return new MacOpenFile();
		}

        /// <summary>
        /// pMessage is passed to the alerter before pText. A Yes/No box starts as No and becomes
        /// Yes only if the alerter runs the Yes callback; any other button set is reported silently
        /// and returns OK.
        /// </summary>
        public BBDialogResult MessageBox( string pText, string pMessage, BBMessageBoxButtons pButtons, BBMessageBoxIcon pIcon )
        {
            BBDialogResult retVal = BBDialogResult.OK;

            switch( pButtons ) {
                case BBMessageBoxButtons.Ok:
                    _alerter.PresentAlertView( pMessage, pText, Resources.StrOk );
                    break;

                case BBMessageBoxButtons.YesNo:
                    retVal = BBDialogResult.No;

                    _alerter.PresentAlertViewYesNo( pMessage, pText, () => { retVal = BBDialogResult.Yes;} );
                    break;
                default:
                    PDFUtil.Report.MsgSilent("MacFormUtility Message box not implemented.  Message was : " + pText + "  : " + pMessage);
                    break;
            }

            return retVal;
        }

        public BBDialogResult MessageBox( string pText )
        {
            _alerter.PresentAlertView( string.Empty, pText, Resources.StrOk );
            return BBDialogResult.OK;
        }

		public void DoEvents()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns BBSize.Empty rather than a measured resolution.
		/// </summary>
		public BBSize ScreenDPI
		{
			get
			{
				return BBSize.Empty;
			}
		}
	}
}
