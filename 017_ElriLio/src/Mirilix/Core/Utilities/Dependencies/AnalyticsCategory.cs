using System;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// The group an analytics event is filed under.
    /// </summary>
    public enum AnalyticsCategory
    {
    }
}
