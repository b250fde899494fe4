/*
 * Bundles a base and target measure unit with their scale strings and a precision, filled either
 * all at once by the constructor or one property at a time.
 */
namespace PlatformCommon.Input.Measurement
{
	using Mirilix.PDF.Measurement;

	public class MeasureDefinition
	{
		public MeasureDefinition()
		{
		}

		public MeasureDefinition(MeasureUnit pBaseUnit, MeasureUnit pTargetUnit, string pBaseScale, string pTargetScale, APrecision pPrecision)
		{
			this.BaseUnit = pBaseUnit;
			this.TargetUnit = pTargetUnit;
			this.BaseScale = pBaseScale;
			this.TargetScale = pTargetScale;
			this.Precision = pPrecision;
		}

		public MeasureUnit BaseUnit { get; set; }
		public MeasureUnit TargetUnit { get; set; }
		/// <summary>
		/// Scales stay as unparsed strings, and nothing here checks them.
		/// </summary>
		public string BaseScale { get; set; }
		public string TargetScale { get; set; }
		public APrecision Precision { get; set; }
	}
}
