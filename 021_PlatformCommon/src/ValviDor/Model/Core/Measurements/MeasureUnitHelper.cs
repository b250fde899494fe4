using PlatformCommon;
using PlatformCommon.Input.Measurement;

namespace ValviDor.Model.Core.Measurements
{
    public static class MeasureUnitHelper
    {
        /// <summary>
        /// The scale a page without one is measured with: the measurement manager's current one.
        /// </summary>
        public static Scale DefaultScale => AApplicationBase.Core.RevuContextModel.MeasurementsModelContext.CurrentScale;
    }
}
