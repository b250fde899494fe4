/*
 * Starts the Mac application: loads Cocoa, initializes AppKit, starts telemetry with the bundle
 * version, attaches the crash reporter and then hands control to the AppKit run loop. Any
 * exception on the way is logged and the log is closed before the exception is rethrown. Before
 * each crash report is sent, the reporter's hook attaches the tail of the open log file, unless
 * the report already carries custom data.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using AppKit;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.PDF.Util;
using Foundation;
using Mindscape.Raygun4Net;

namespace ValviDor.Mac
{
    class MainClass
    {
        const string RAYGUN_API_KEY = "YOUR_RAYGUN_API_KEY";

        /// <summary>
        /// XamarinInsights app Id for distributed builds.
        /// </summary>
        public const string XAMARIN_INSIGHTS_APP_ID_DISTRIBUTION = "YOUR_XAMARIN_INSIGHTS_APP_ID_DISTRIBUTION";

        [DllImport ("/System/Library/Frameworks/Cocoa.framework/Cocoa", EntryPoint = "NSApplicationLoad")]
        private static extern bool NSApplicationLoad ();
        static void Main (string[] args)
        {
            try
            {
                NSApplicationLoad ();
                NSApplication.CheckForIllegalCrossThreadCalls = false;

                NSApplication.Init ();

                NSObject version;
                // The version string read from Info.plist is what telemetry reports as the
                // application's version.
                NSBundle.MainBundle.InfoDictionary.TryGetValue(new NSString("CFBundleVersion"), out version);
                StartTelemetry(version);

                RaygunClient.Attach(RAYGUN_API_KEY);
                RaygunClient.Current.SendingMessage += RaygunClient_SendingMessage;

                // Runs the event loop; this call returns only when the application terminates.
                AppKit.NSApplication.Main (args);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                PDFUtil.Report.EndLog();
                throw ex;
            }
        }

        /// <summary>
        /// Telemetry starts, and names this machine, before the application runs.
        /// </summary>
        internal static void StartTelemetry(NSObject pVersion)
        {
            Xamarin.Insights.Initialize(XAMARIN_INSIGHTS_APP_ID_DISTRIBUTION, pVersion.ToString(), "Revu Mac", null, false);
            Xamarin.Insights.Identify(Environment.MachineName, "Device Name", Environment.MachineName);
        }

        private static void RaygunClient_SendingMessage (object sender, RaygunSendingMessageEventArgs e)
        {
            // Custom data set elsewhere is kept; only a report without any gets the log.
            if (e.Message.Details.UserCustomData == null)
            {
                var logContents = "Couldn't retrieve log.";
                var logger = UtilitiesFactory.Worker.GetLogger();
                var path = System.IO.Path.Combine(logger.LogFolder, logger.OpenLogFilePath);
                if (System.IO.File.Exists(path))
                {

                    var logFile = Foundation.NSFileManager.DefaultManager.Contents(path);
                    // Only the last 100,000 bytes of the log are sent, decoded with the default
                    // encoding; a shorter file is sent whole.
                    logContents = System.Text.Encoding.Default.GetString(logFile.TakeLast(100000).ToArray());
                }

                e.Message.Details.UserCustomData = new System.Collections.Generic.Dictionary<string, string> {
                    { "LogFile", logContents },
                };
            }
        }
    }
}
