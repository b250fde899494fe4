/*
 * A markup list column that shows each annotation's wall area as a measurement. Every method asks
 * the annotation node again for the wall area's units, scaled value and precision. It then returns
 * the formatted value, the units alone or the raw triple.
 */
using Mirilix.Framework.Views;
using Mirilix.PDF.Markups;
using Mirilix.Apple.Resources;

namespace PlatformCommon
{
    public class WallAreaColumn : AMeasurementColumn
    {
        public WallAreaColumn()
            : base(Resources.StrWallArea, "Wall Area", 150, false, MarkupListColumnType.Measure)
        {
        }

        /// <summary>
        /// Passes pIncludeUnits as false, so the cell text holds the formatted number without
        /// units, and GetUnitsValue supplies the units separately.
        /// </summary>
        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            return GetSummaryString(pAnnotation, true, false);
        }

        public override string GetSummaryString(IAnnotationNode pAnnotationNode, bool pFormat = true, bool pIncludeUnits = true)
        {
            string targetUnits;
            float scaledValue;
            int precision;
            pAnnotationNode.GetMeasureWallArea(out targetUnits, out scaledValue, out precision);

            return FormatMeasurement(scaledValue, precision, targetUnits, pIncludeUnits);
        }

        public override string GetUnitsValue(IAnnotationNode pAnnotation)
        {
            string targetUnits;
            float scaledValue;
            int precision;
            pAnnotation.GetMeasureWallArea(out targetUnits, out scaledValue, out precision);

            // A node that reports no units yields an empty string instead of null.
            return targetUnits != null ? targetUnits : string.Empty;
        }

        public override void GetMeasure(out string pTargetUnits, out float pScaledValue, out int pPrecision, IAnnotationNode pAnnotation)
        {
            pAnnotation.GetMeasureWallArea(out pTargetUnits, out pScaledValue, out pPrecision);
        }
    }
}
