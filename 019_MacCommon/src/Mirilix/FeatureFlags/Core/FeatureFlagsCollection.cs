using System.Collections.Generic;

namespace Mirilix.FeatureFlags.Core
{
    /// <summary>
    /// The feature flags of this run. A flag is off until it is turned on.
    /// </summary>
    public class FeatureFlagsCollection
    {
        private static readonly FeatureFlagsCollection m_oCurrent = new FeatureFlagsCollection();
        private readonly Dictionary<string, bool> m_oFlags = new Dictionary<string, bool>();

        public static FeatureFlagsCollection Current
        {
            get { return m_oCurrent; }
        }

        public bool this[FeatureFlagDefinition pFlag]
        {
            get
            {
                bool bOn;
                return m_oFlags.TryGetValue(pFlag.Name, out bOn) && bOn;
            }
            set { m_oFlags[pFlag.Name] = value; }
        }
    }
}
