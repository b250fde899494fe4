// Stand-in for the PDF engine: Measure, a page scale with a unit and precision that formats measured values.
using System;
using System.Globalization;
using Mirilix.Types.Core.Measurements;
using TypesMeasureUnit = Mirilix.Types.Core.Measurements.MeasureUnit;

namespace Mirilix.PDF.Measurement
{
	/// <summary>A number of decimal places offered for a unit.</summary>
	public partial class APrecision
	{
		public APrecision (int pPrecision) { Precision = pPrecision; }

		/// <summary>Callers hand a precision on as its number of decimal places and back.</summary>
		public static implicit operator int (APrecision pPrecision) => pPrecision?.Precision ?? 0;
		public static implicit operator APrecision (int pPrecision) => new APrecision (pPrecision);

		public int Precision { get; set; }
		/// <summary>The decimal places to show a value with; a precision counted in decimal places is its own.</summary>
		public int PrecisionDecimalAlternate => Precision;
		public string Display => Precision == 0 ? "1" : "0." + new string ('0', Precision - 1) + "1";
		public override string ToString () => Display;
	}

	public partial class Measure
	{
		/// <summary>A scale of pBase units on the page to pTarget units in the world, e.g. 1 in = 10 ft.</summary>
		public Measure (float pBase, TypesMeasureUnit pBaseUnit, float pTarget, TypesMeasureUnit pTargetUnit, int pPrecision)
		{
			Base = pBase; BaseUnit = pBaseUnit; Target = pTarget; TargetUnit = pTargetUnit; Precision = pPrecision;
		}

		public enum MeasureTypeEnu { Rectilinear, Geospatial }

		/// <summary>Whether view ports are shown highlighted.</summary>
		public static bool HIGHLIGHT_VIEWPORTS { get; set; }
		public const string StrIn = "in";
		public const string StrCm = "cm";
		public const string StrMm = "mm";

		/// <summary>Asked for the measure an annotation without one moves to.</summary>
		public static event Func<Mirilix.PDF.Annotations.Annotation, Measure> OnMeasurementMigration;
		/// <summary>Asked for a length, in points, that a measurement text names on a measure.</summary>
		public static event Func<Measure, string, float> OnLengthRemeasure;

		public MeasureTypeEnu MeasureType { get; set; }

		/// <summary>The target unit's conversion: target units in one PDF point.</summary>
		public float TargetUnitConversion => TargetUnit?.FirstMeasureUnit.Conversion ?? 1f;

		/// <summary>A unit made of one link: the conversion (units in one PDF point) and abbreviation given, at that precision (100 = two places).</summary>
		public TypesMeasureUnit CreateNumberFormatChain (float pConversion, string pUnit, int pPrecision)
			=> new TypesMeasureUnit (pUnit, pConversion == 0 ? TargetUnit?.PointsPerUnit ?? 1f : 1f / pConversion, (int)Math.Round (Math.Log10 (Math.Max (1, pPrecision))));

		public bool ComparePointer (Measure pOther) => ReferenceEquals (this, pOther);
		/// <summary>A measure of its own with this one's scale, units, precision and type, which later changes to this one leave alone.</summary>
		public Measure Copy () => (Measure)MemberwiseClone ();
		public void ClearYFormat () { }

		public float Base { get; set; }
		public TypesMeasureUnit BaseUnit { get; set; }
		public float Target { get; set; }
		public TypesMeasureUnit TargetUnit { get; set; }
		public int Precision { get; set; }
		/// <summary>The unit depths are given in, as the caller set it; null: the target unit.</summary>
		public TypesMeasureUnit DepthUnit { get; set; }

		public string DisplayRatio => string.Format (CultureInfo.InvariantCulture, "{0} {1} = {2} {3}", Base, BaseUnit?.Name, Target, TargetUnit?.Name);

		/// <summary>Target units per PDF point.</summary>
		public double ScaleFactor {
			get {
				if (Base == 0 || BaseUnit == null || BaseUnit.PointsPerUnit == 0)
					return 1;
				return Target / (Base * (double)BaseUnit.PointsPerUnit);
			}
		}

		public double ScaleDistance (double pPoints) => pPoints * ScaleFactor;
		public double ScaleArea (double pSquarePoints) => pSquarePoints * ScaleFactor * ScaleFactor;

		public string FormatDistanceScaled (double pValue) => Format (pValue, TargetUnit?.Name);
		public string FormatAreaScaled (double pValue) => Format (pValue, TargetUnit?.Name + "²");
		public string FormatVolumeScaled (double pValue) => Format (pValue, TargetUnit?.Name + "³");

		string Format (double pValue, string pUnit)
		{
			var s = pValue.ToString ("F" + Math.Max (0, Precision), CultureInfo.CurrentCulture);
			return string.IsNullOrEmpty (pUnit) ? s : s + " " + pUnit;
		}

		/// <summary>Reads a number, also a fraction such as "1/8" or a mixed number "1 1/2" when pAllowFractions.</summary>
		public static bool TryParseNumber (string pText, out float pValue, bool pAllowFractions)
		{
			pValue = 0f;
			if (string.IsNullOrWhiteSpace (pText))
				return false;
			var t = pText.Trim ();
			if (float.TryParse (t, NumberStyles.Float, CultureInfo.CurrentCulture, out pValue) || float.TryParse (t, NumberStyles.Float, CultureInfo.InvariantCulture, out pValue))
				return true;
			if (!pAllowFractions)
				return false;
			var parts = t.Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float whole = 0f;
			var frac = parts [parts.Length - 1];
			if (parts.Length == 2 && !float.TryParse (parts [0], NumberStyles.Float, CultureInfo.InvariantCulture, out whole))
				return false;
			if (parts.Length > 2)
				return false;
			var nd = frac.Split ('/');
			if (nd.Length != 2 || !float.TryParse (nd [0], NumberStyles.Float, CultureInfo.InvariantCulture, out var n)
				|| !float.TryParse (nd [1], NumberStyles.Float, CultureInfo.InvariantCulture, out var d) || d == 0)
				return false;
			pValue = whole + n / d;
			return true;
		}
	}
}

namespace Mirilix.PDF.Measurement
{
	/// <summary>The kinds of measurement a markup shows, one bit each.</summary>
	[Flags]
	public enum MeasurementTypeBits : uint
	{
		MEAS_TYPE_LABEL = 1, MEAS_TYPE_LENGTH = 2, MEAS_TYPE_AREA = 4, MEAS_TYPE_VOLUME = 8, MEAS_TYPE_DEPTH = 16, MEAS_TYPE_WALL_AREA = 32,
		MEAS_TYPE_WIDTH = 64, MEAS_TYPE_HEIGHT = 128, MEAS_TYPE_ANGLE = 256, MEAS_TYPE_ARC = 512, MEAS_TYPE_DIAMETER = 1024
	}
}
