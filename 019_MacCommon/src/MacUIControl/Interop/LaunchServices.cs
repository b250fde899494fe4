using AppKit;
using Foundation;

namespace MacUIControl.Interop
{
    /// <summary>
    /// Asks the workspace which application opens a URL or PDF files, and makes an application,
    /// this one by default, the PDF viewer.
    /// </summary>
    public static class LaunchServices
    {
        private const string PDF_CONTENT_TYPE = "com.adobe.pdf";

        /// <summary>
        /// The path of the application that opens pUrl, such as "mailto://"; null when no
        /// application is set for it.
        /// </summary>
        public static string GetDefaultApplicationName(string pUrl)
        {
            NSUrl applicationUrl = NSWorkspace.SharedWorkspace.UrlForApplication(new NSUrl(pUrl));
            return applicationUrl?.Path;
        }

        /// <summary>
        /// The bundle identifier of the application that opens PDF files; null when none is set.
        /// </summary>
        public static string GetDefaultPDFApplication()
        {
            NSUrl applicationUrl = NSWorkspace.SharedWorkspace.UrlForApplication(PDF_CONTENT_TYPE);
            return applicationUrl == null ? null : NSBundle.FromPath(applicationUrl.Path)?.BundleIdentifier;
        }

        /// <summary>
        /// An identifier of no known application changes nothing.
        /// </summary>
        public static void SetDefaultPDFApplication(string pBundleIdentifier)
        {
            if (string.IsNullOrEmpty(pBundleIdentifier))
                return;

            NSUrl applicationUrl = NSWorkspace.SharedWorkspace.UrlForApplicationWithBundleIdentifier(pBundleIdentifier);
            if (applicationUrl != null)
                NSWorkspace.SharedWorkspace.SetDefaultApplication(applicationUrl, PDF_CONTENT_TYPE);
        }

        public static void SetRevuAsDefaultPDFApplication()
        {
            SetDefaultPDFApplication(NSBundle.MainBundle.BundleIdentifier);
        }
    }
}
