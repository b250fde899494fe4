/*
 * Declares the connection-error delegate and a static hub that raises the connection and PDF
 * package error events. Raising a connection error first logs the current stack trace silently.
 * Each raiser does nothing when no handler is attached.
 */
using Mirilix.PDF.Util;
using Mirilix.Framework.Doc.Interface;

namespace PlatformCommon
{
    public delegate void ConnectionErrorHandler(ACloudStorageAccount pService);
}

namespace Mirilix
{
    public static class CommonEvents
    {
        public static event PlatformCommon.ConnectionErrorHandler ConnectionError;
        public static event PlatformCommon.PDFPackageErrorHandler PDFPackageError;

        public static void OnConnectionError(ACloudStorageAccount pService)
        {
            System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace();
            PDFUtil.Report.MsgSilent("OnConnectionError: " + t.ToString());
            if (ConnectionError != null)
            {
                ConnectionError(pService);
            }
        }

        public static void OnPDFPackageError(Mirilix.PDF.Document pDocument)
        {
            if (PDFPackageError != null)
            {
                PDFPackageError(pDocument);
            }
        }
    }
}
