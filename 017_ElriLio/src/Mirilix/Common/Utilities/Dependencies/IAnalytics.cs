/*
 * Declares the analytics contract the program calls: product details go in once through Start,
 * later facts such as edition, licence and language go through setters, and then events, numeric
 * events and exceptions are reported until Stop.
 */
using System;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Common.Utilities.Dependencies
{
    /// <summary>
    /// Usage analytics of the product: started once with the product details, then fed events.
    /// </summary>
    public interface IAnalytics
    {
        void Start(string productVersion, string productBuildNumber, string productLanguage);

        void SetProductEdition(string edition);

        void SetLicense(string licenseType);

        void SetProductLanguage(string productLanguage);

        void EventTrack(AnalyticsCategory category, string eventName, string sessionId, bool allowExtendedNames = false);

        /// <summary>
        /// Reports an event like EventTrack does, with a numeric value carried alongside it.
        /// </summary>
        void EventTrackNum(AnalyticsCategory category, string eventName, double customValue, string sessionId, bool allowExtendedNames = false);

        void ExceptionTrack(string className, string methodName, Exception exception);

        void Stop();
    }
}
