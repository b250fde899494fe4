using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;

namespace PlatformCommon
{
	/// <summary>
	/// Area column. Its display value, summary and units all come from the annotation's area
	/// measurement.
	/// </summary>
	public class AreaColumn : AMeasurementColumn
	{

        public AreaColumn(string pName, string pSerializationKey, int pWidth, bool pVisible) :
           base(pName, pSerializationKey, pWidth, pVisible, MarkupListColumnType.Measure)
		{
		}

		/// <summary>
		/// Gets the area value
		/// </summary>
		/// <param name="pAnnotation">the annotation</param>
		/// <returns>the string with the area</returns>
		public override string GetStringValue(IAnnotationNode pAnnotation)
        {
            // The list value is the summary without units. Units are appended separately by
            // GetUnitsValue where wanted.
            return GetSummaryString(pAnnotation, true, false);
		}

		/// <summary>
		/// Overrides the base summary so pIncludeUnits is passed to FormatMeasurement. pFormat is
		/// not used.
		/// </summary>
		public override string GetSummaryString(IAnnotationNode pAnnotationNode, bool pFormat = true, bool pIncludeUnits = true)
		{
			string targetUnits = null;
			float scaledValue = 0;
			int precision;

			pAnnotationNode.GetMeasureArea(out targetUnits, out scaledValue, out precision);

			return FormatMeasurement(scaledValue, precision, targetUnits, pIncludeUnits);
		}

        /// <summary>
        /// Gets the units of the measurement from a node
        /// </summary>
        /// <param name="pAnnotation">Annotation Node</param>
        /// <returns>The units</returns>
        public override string GetUnitsValue(IAnnotationNode pAnnotation)
        {
            string targetUnits = null;
            float scaledValue = 0;
            int precision;

            pAnnotation.GetMeasureArea(out targetUnits, out scaledValue, out precision);

            // Null units become empty so callers can concatenate safely.
            return targetUnits != null ? targetUnits : string.Empty;
        }

        /// <summary>
        /// Returns if area values cannot be edited
        /// </summary>
        /// <param name="pAnnotation">the annotation</param>
        /// <returns>false</returns>
        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            return false;
        }

        public override void GetMeasure(out string pTargetUnits, out float pScaledValue, out int pPrecision, IAnnotationNode pAnnotation)
        {
            pAnnotation.GetMeasureArea(out pTargetUnits, out pScaledValue, out pPrecision);
        }
    }
}
