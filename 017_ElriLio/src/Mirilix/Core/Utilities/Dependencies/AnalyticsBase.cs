/*
 * Turns IAnalytics into an abstract class whose members are all abstract, so a platform subclass
 * must implement every call, and code holding either type reaches the platform's work. It adds no
 * state or behaviour of its own. It repeats the interface's default of false for
 * allowExtendedNames, so a caller through either type gets false when it leaves the argument out.
 */
using System;
using Mirilix.Common.Utilities.Dependencies;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Base of a platform's analytics; the platform supplies every call.
    /// </summary>
    public abstract class AnalyticsBase : IAnalytics
    {
        public abstract void Start(string productVersion, string productBuildNumber, string productLanguage);

        public abstract void SetProductEdition(string edition);

        public abstract void SetLicense(string licenseType);

        public abstract void SetProductLanguage(string productLanguage);

        public abstract void EventTrack(AnalyticsCategory category, string eventName, string sessionId, bool allowExtendedNames = false);

        public abstract void EventTrackNum(AnalyticsCategory category, string eventName, double customValue, string sessionId, bool allowExtendedNames = false);

        public abstract void ExceptionTrack(string className, string methodName, Exception exception);

        public abstract void Stop();
    }
}
