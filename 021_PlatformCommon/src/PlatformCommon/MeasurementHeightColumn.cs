using System;
using Mirilix.PDF.Columns;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    /// <summary>
    /// The measuremenrt Height column
    /// </summary>
    public class MeasurementHeightColumn : AMeasurementColumn
    {
        /// <summary>
        /// Creates a new instance of the MeasurementHeight column
        /// </summary>
        /// <param name="pName">The name of the preset column</param>
        /// <param name="pWidth">The column width. If less than 0, this column will be stretched when max widths are set.</param>
        public MeasurementHeightColumn(String pName, String pSerializationKey, Int32 pWidth, Boolean pVisible)
            : base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Measure)
        {
            //Do nothing
        }

        /// <summary>
        /// Gets the string value for this annotation in this column
        /// </summary>
        /// <param name="pAnnotation"></param>
        /// <returns></returns>
        public override String GetStringValue(IAnnotationNode pAnnotation)
        {
            return GetSummaryString(pAnnotation, true, false);
        }

        /// <summary>
        /// pFormat is not used, so a formatted and an unformatted summary give the same text. Units
        /// are added only when pIncludeUnits is true.
        /// </summary>
        public override string GetSummaryString(IAnnotationNode pAnnotationNode, bool pFormat = true, bool pIncludeUnits = true)
        {
            String units = null;
            float distance = 0.0f;
            int precision;
            pAnnotationNode.GetMeasureHeight(out units, out distance, out precision);
            return FormatMeasurement(distance, precision, units, pIncludeUnits);
        }

        public override string GetUnitsValue(IAnnotationNode pAnnotation)
        {
            String units = null;
            float distance = 0.0f;
            int precision;
            pAnnotation.GetMeasureHeight(out units, out distance, out precision);
            // Missing units come back as an empty string, so the unit attribute is always written
            // with some value.
            return units != null ? units : String.Empty;
        }

        public override Boolean CanEditColumn(IAnnotationNode pAnnotation)
        {
            // Height is derived from the markup's geometry, so it cannot be edited from the list.
            return false;
        }

        /// <summary>
        /// Gets the measurement for this column
        /// </summary>
        /// <param name="pTargetUnits">The requested output units</param>
        /// <param name="pScaledValue">The output in the scaled units</param>
        /// <param name="pAnnotation">The annotation to measure</param>
        public override void GetMeasure(out String pTargetUnits, out float pScaledValue, out int pPrecision, IAnnotationNode pAnnotation)
        {
            pAnnotation.GetMeasureHeight(out pTargetUnits, out pScaledValue, out pPrecision);
        }
    }
}
