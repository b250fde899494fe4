using System;
using PlatformCommon.Input.Measurement;

namespace ValviDor.Model.Core.Measurements
{
    /// <summary>
    /// The scale measuring uses on pages that have none of their own, kept by the measurement
    /// manager (its current base and target scales and units).
    /// </summary>
    public class MeasurementsModelContext
    {
        private readonly Func<MeasurementManager> _measurementManager;

        public MeasurementsModelContext(Func<MeasurementManager> pMeasurementManager)
        {
            _measurementManager = pMeasurementManager;
        }

        /// <summary>
        /// Null while there is no measurement manager. Setting it changes the scale of pages that
        /// have none.
        /// </summary>
        public Scale CurrentScale
        {
            get
            {
                var manager = _measurementManager();
                if (manager == null) { return null; }
                return new Scale(manager.CurrentBaseScale, manager.CurrentTargetScale, manager.CurrentBaseUnit, manager.CurrentTargetUnit,
                    manager.CurrentBaseScale, manager.CurrentTargetScale, manager.CurrentBaseUnit, manager.CurrentTargetUnit);
            }
            set
            {
                var manager = _measurementManager();
                if (manager == null || value == null) { return; }
                manager.CurrentBaseUnit = value.BaseUnits;
                manager.CurrentTargetUnit = value.TargetUnits;
                manager.CurrentBaseScale = value.BaseScale;
                manager.CurrentTargetScale = value.TargetScale;
            }
        }
    }
}
