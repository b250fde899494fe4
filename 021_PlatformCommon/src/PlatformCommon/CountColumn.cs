/*
 * Shows an annotation's count measurement as a number column in the markup list. The display
 * value, summary and GetMeasure all read the same units, scaled value and precision from
 * GetMeasureCount, and FormatMeasurement turns them into text. Count cells cannot be edited.
 */
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
    public class CountColumn : AMeasurementColumn
    {
        public CountColumn(string pName, string pSerializationKey, int pWidth, bool pVisible) :
            base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Number)
        {
        }

        /// <summary>
        /// Returns the count value from annotation
        /// </summary>
        /// <param name="pAnnotation">the annotation</param>
        /// <returns>the string with the count</returns>
        public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            // Passing false for units keeps the display, search and default sort value to the
            // number alone.
            return GetSummaryString(pAnnotation, true, false);
        }

        public override string GetSummaryString(IAnnotationNode pAnnotationNode, bool pFormat = true, bool pIncludeUnits = true)
        {
            string targetUnits = null;
            float scaledValue = 0;
            int precision;

            pAnnotationNode.GetMeasureCount(out targetUnits, out scaledValue, out precision);

            // With units included, a value of 4 at precision 0 gives "4", a space, then the units.
            return FormatMeasurement(scaledValue, precision, targetUnits, pIncludeUnits);
        }
        /// <summary>
        /// Returns if count values cannot be edited
        /// </summary>
        /// <param name="pAnnotation">the annotation</param>
        /// <returns>false</returns>
        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            // The count comes from the measurement itself, so EditColumnValue makes no change for
            // this column.
            return false;
        }

        public override void GetMeasure(out string pTargetUnits, out float pScaledValue, out int pPrecision, IAnnotationNode pAnnotation)
        {
            pAnnotation.GetMeasureCount(out pTargetUnits, out pScaledValue, out pPrecision);
        }
    }
}
