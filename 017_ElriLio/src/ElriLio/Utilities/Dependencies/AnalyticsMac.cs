/*
 * Supplies the analytics service for this platform as an AnalyticsBase whose overrides all have
 * empty bodies, so start, tagging, event and exception calls return at once and nothing is
 * recorded or sent.
 */
using System;

using Mirilix.Core.Utilities.Dependencies;

namespace ElriLio.Utilities.Dependencies
{
    /// <summary>
    /// No fields are kept, so calls need no order: Stop before Start, or events with null names or
    /// session ids, pass through without effect.
    /// </summary>
    class AnalyticsMac : AnalyticsBase
    {
        public AnalyticsMac()
        {
        }

        public override void Start(string productVersion, string productBuildNumber, string productLanguage)
        {
        }

        public override void SetProductEdition(string edition)
        {
        }

        public override void SetLicense(string licenseType)
        {
        }

        public override void SetProductLanguage(string productLanguage)
        {
        }

        public override void EventTrack(AnalyticsCategory category, string eventName, string sessionId, bool allowExtendedNames = false)
        {
        }

        public override void EventTrackNum(AnalyticsCategory category, string eventName, double customValue, string sessionId, bool allowExtendedNames = false)
        {
        }

		public override void ExceptionTrack(string className, string methodName, Exception exception)
        {
        }

        public override void Stop()
        {
        }
    }
}
