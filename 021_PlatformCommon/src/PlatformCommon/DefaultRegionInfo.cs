/*
 * Reports whether the system's current region uses metric measurement, reading
 * RegionInfo.CurrentRegion again on each get.
 */
using System.Globalization;

namespace PlatformCommon
{
    public class DefaultRegionInfo : IRegionInfo
    {
        #region IRegionInfo implementation

        public DefaultRegionInfo()
        {
        }

        public bool IsMetric
        {
            get 
            {
                return RegionInfo.CurrentRegion.IsMetric;
            }
        }

        #endregion
    }
}
