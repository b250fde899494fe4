/*
 * Implements the application callbacks of the PDF JavaScript engine. Alerts go to the alert
 * presenter of the platform factory. The version comes from the PDF worker and the dialog title
 * from the application container. The remaining callbacks write a silent report message and return
 * a fixed value. Every member is virtual so a subclass can replace it, and each subclass must
 * supply Platform.
 */
using System;
using Mirilix.PDF.JavaScript;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using Mirilix.PDF.Dependencies;
using Mirilix.Framework.Views;
using static Mirilix.Framework.Redline;

namespace PlatformCommon
{
    public abstract class AAppleJSAppProvider : IJSAppProvider
    {
        public AAppleJSAppProvider()
        {
        }

        #region Methods

        public virtual int PresentAlert(AlertData pData)
        {
            // Requires the running framework factory to implement IPlatformCommonFactory, because
            // otherwise the as-cast yields null and the call throws. The integer from the
            // presenter is returned unchanged to the script engine.
            return (Mirilix.Framework.Redline.Factory as IPlatformCommonFactory).GetAlertPresenter()
                .PresentBlockingJavascriptAlert(pData.Title, pData.Message, pData.ButtonType);
        }

        public virtual void Beep(Int32 pType)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider Beep not implemented");
        }

        public virtual Boolean ExecDialog(JSApp pApp, IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider ExecDialog not implemented");
            return true;
        }

        public virtual Boolean ExecuteCommand(AJavaScriptContext pContext, IntPtr cx, String pCommand)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider ExecuteCommand not implemented");
            return true;
        }

        public virtual Boolean Mail(Boolean pUI, String pTo, String pCc, String pBcc, String pSubject, String pMsg)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider Mail not implemented");
            return true;
        }

        public virtual Boolean Open(AJavaScriptContext pContext, IntPtr cx, Mirilix.PDF.Document pRelativeDoc, String pPath, Boolean pHidden, String pDestination, ref IntPtr rval)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider Open not implemented");
            return true;
        }

        public virtual Boolean PopUpMenu(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider PopUpMenu not implemented");
            return true;
        }

        public virtual Boolean PopupMenuEx(IntPtr cx, IntPtr obj, UInt32 argc, IntPtr[] argv, ref IntPtr rval)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider PopupMenuEx not implemented");
            return true;
        }

        public virtual String PresentResponse(ResponseData pResponse)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider PresentResponse not implemented");
            return string.Empty;
        }

        public virtual void PreviousView()
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider PreviousView not implemented");
        }

        public virtual void NextView()
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider NextView not implemented");
        }

        public virtual Boolean LaunchURL(AJavaScriptContext pContext, IntPtr cx, String pURL)
        {
            PDFUtil.Report.MsgSilent("AppleJSAppProvider LaunchURL not implemented");
            return true;
        }

        #endregion

        #region Properties

        public virtual string[] PrinterNames
        {
            get { 
                PDFUtil.Report.MsgSilent("AppleJSAppProvider PrinterNames not implemented");
                // Returns null rather than an empty array, so callers must handle having no list.
                return null;
            }
        }

        public virtual string VersionNumber
        {
            // Reports only the major version string from the product information of the PDF
            // worker.
            get { return PDFFactory.Worker.GetProductInformation().MajorVersion; }
        }

        public virtual String DefaultDialogTitle
        {
            // Uses the title of the application container as the default caption for script
            // dialogs.
            get { return Mirilix.Framework.Redline.Core.Container.Title; }
        }

        #endregion

		#region Abstract

		/// <summary>
		/// Each concrete subclass has to report its own platform name here.
		/// </summary>
		public abstract String Platform { get; }

		#endregion
	}
}
