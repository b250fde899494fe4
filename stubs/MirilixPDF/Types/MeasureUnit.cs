// Stand-in for the PDF engine's shared types: MeasureUnit, a unit (or chain of units, such as feet and inches) of measurement.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mirilix.Types.Core.Measurements
{
	/// <summary>One link of a unit chain: its abbreviation and its conversion (the first link's: units in one PDF point; a
	/// further link's: how many of it make one of the chain's first unit).</summary>
	public partial class NumberFormat
	{
		public NumberFormat (float pConversion, string pUnit, bool pFraction = false)
		{
			Conversion = pConversion; Unit = pUnit; Fraction = pFraction;
		}

		public float Conversion { get; }
		public string Unit { get; }
		public bool Fraction { get; }
		public string Units => Unit;
	}

	/// <summary>A unit of measurement: its abbreviation, how many PDF points (1/72 inch) make one of it, and further
	/// links (e.g. inches after feet).</summary>
	public partial class MeasureUnit
	{
		readonly List<NumberFormat> m_oChain = new List<NumberFormat> ();

		public MeasureUnit (string pName, float pPointsPerUnit, int pPrecision = 2)
		{
			Name = pName;
			PointsPerUnit = pPointsPerUnit;
			Precision = pPrecision;
			m_oChain.Add (new NumberFormat (pPointsPerUnit == 0 ? 1f : 1f / pPointsPerUnit, pName));
		}

		public string Name { get; set; }
		public string Display => Name;
		public float PointsPerUnit { get; set; }
		public int Precision { get; set; }

		public int Count => m_oChain.Count;
		public NumberFormat FirstMeasureUnit => m_oChain [0];
		public NumberFormat this [int i] => m_oChain [i];
		public void AddLink (NumberFormat pFormat) => m_oChain.Add (pFormat);

		/// <summary>The value with the precision given, and the unit when asked, e.g. "12.50 ft".</summary>
		public string Format (double pValue, int pPrecision, bool pWithUnit)
		{
			var s = pValue.ToString ("F" + Math.Max (0, pPrecision), CultureInfo.CurrentCulture);
			return pWithUnit && !string.IsNullOrEmpty (Name) ? s + " " + Name : s;
		}

		public override string ToString () => Name;
		/// <summary>The unit as settings store it: its name, which no culture changes.</summary>
		public string ToStringCultureInvariant () => Name;
	}
}
