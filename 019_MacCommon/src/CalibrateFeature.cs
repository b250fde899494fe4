/*
 * Turns the Mac core's input manager to the "MeasureCalibrate" interaction when the feature is
 * invoked. The feature reports itself enabled only when the Measurements dock tab allows
 * calibration and a document is active.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.Framework;
using Mirilix.MacCommon.Properties;

namespace Mac.Common
{
    public class CalibrateFeature : MeasurementFeature
    {
        #region Constructor

        public CalibrateFeature()
            : base("Measure.MeasureCalibrate", ResourcesMac.MeasureCalibrate, Resources.StrFeatureMeasureCalibrate, null, "MeasureCalibrate")
        {

        }

        #endregion

        #region Event Handlers

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            Application.AApplicationMac.Core.InputManager.SetCurrentInteraction("MeasureCalibrate");
        }
        #endregion

        #region Instance Properties
        public override bool Enabled
        {
            get
            {
                // Both conditions must be true. The tab's calibrate flag is read first, and then
                // the active document context is checked for null.
                return (Redline.Core.DockTabs["Measurements"] as MeasurementsTab).CalibrateEnabled && Application.AApplicationMac.Core.ActiveDocumentContext != null;
            }
        }
        #endregion
    }
}
