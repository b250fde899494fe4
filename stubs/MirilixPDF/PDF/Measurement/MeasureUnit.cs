// Stand-in for the PDF engine: MeasureUnit under its Mirilix.PDF.Measurement name, the same unit as Mirilix.Types.Core.Measurements.MeasureUnit.
using TypesMeasureUnit = Mirilix.Types.Core.Measurements.MeasureUnit;
using NumberFormat = Mirilix.Types.Core.Measurements.NumberFormat;

namespace Mirilix.PDF.Measurement
{
	/// <summary>Callers name a unit under both namespaces and hand it across in both directions: this one carries the
	/// Mirilix.Types.Core.Measurements unit it was made from, so a unit converted there and back is the same unit.</summary>
	public partial class MeasureUnit
	{
		readonly TypesMeasureUnit m_oUnit;

		MeasureUnit (TypesMeasureUnit pUnit) { m_oUnit = pUnit; }
		public MeasureUnit (string pName, float pPointsPerUnit, int pPrecision = 2) : this (new TypesMeasureUnit (pName, pPointsPerUnit, pPrecision)) { }

		public static implicit operator MeasureUnit (TypesMeasureUnit pUnit) => pUnit == null ? null : new MeasureUnit (pUnit);
		public static implicit operator TypesMeasureUnit (MeasureUnit pUnit) => pUnit?.m_oUnit;

		public string Name { get => m_oUnit.Name; set => m_oUnit.Name = value; }
		public string Display => m_oUnit.Display;
		public float PointsPerUnit { get => m_oUnit.PointsPerUnit; set => m_oUnit.PointsPerUnit = value; }
		/// <summary>The unit's precision; it shows as its display ("0.01") and hands on as its number of decimal places.</summary>
		public APrecision Precision { get => new APrecision (m_oUnit.Precision); set => m_oUnit.Precision = value?.Precision ?? 0; }
		public int Count => m_oUnit.Count;
		public NumberFormat FirstMeasureUnit => m_oUnit.FirstMeasureUnit;
		public NumberFormat this [int i] => m_oUnit [i];
		public void AddLink (NumberFormat pFormat) => m_oUnit.AddLink (pFormat);
		public string Format (double pValue, int pPrecision, bool pWithUnit) => m_oUnit.Format (pValue, pPrecision, pWithUnit);
		/// <summary>The value with its unit, e.g. "10.0 ft": the calibrate dialog writes its field so and reads the unit back from it.</summary>
		public string Format (double pValue, int pPrecision) => m_oUnit.Format (pValue, pPrecision, true);

		public override bool Equals (object pOther) => pOther is MeasureUnit o ? ReferenceEquals (o.m_oUnit, m_oUnit) : ReferenceEquals (pOther, m_oUnit);
		public override int GetHashCode () => m_oUnit.GetHashCode ();
		public override string ToString () => m_oUnit.ToString ();
		public string ToStringCultureInvariant () => m_oUnit.ToStringCultureInvariant ();
	}
}
