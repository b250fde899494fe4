using System;
using System.Globalization;
using Mirilix.PDF.Measurement;

namespace PlatformCommon.Input.Measurement
{
	/// <summary>
	/// This class represents the scale of a page
	/// </summary>
	public class Scale
	{
		/// <summary>
		/// The constructor for the scale class
		/// </summary>
		public Scale( String pBaseScale, String pTargetScale, MeasureUnit pBaseUnits, MeasureUnit pTargetUnits, String pYBaseScale, String pYTargetScale, MeasureUnit pYBaseUnits, MeasureUnit pYTargetUnits )
		{
			// Holds the scale and units for the X axis and a separate set for the Y axis. The
			// scale values are kept exactly as the given strings, with no parsing.
			BaseScale = pBaseScale;
			TargetScale = pTargetScale;
			BaseUnits = pBaseUnits;
			TargetUnits = pTargetUnits;

			// The Y values are stored separately, so the two axes can use different scales and
			// units.
			YBaseScale = pYBaseScale;
			YTargetScale = pYTargetScale;
			YBaseUnits = pYBaseUnits;
			YTargetUnits = pYTargetUnits;
		}

		/// <summary>
		/// A scale given as numbers: pBaseValue pBaseUnit on the page is pTargetValue pTargetUnit;
		/// the Y axis has the same scale as the X axis.
		/// </summary>
		public Scale( float pBaseValue, MeasureUnit pBaseUnit, float pTargetValue, MeasureUnit pTargetUnit )
			: this( pBaseValue.ToString(CultureInfo.InvariantCulture), pTargetValue.ToString(CultureInfo.InvariantCulture), pBaseUnit, pTargetUnit,
				pBaseValue.ToString(CultureInfo.InvariantCulture), pTargetValue.ToString(CultureInfo.InvariantCulture), pBaseUnit, pTargetUnit )
		{
		}

		/// <summary>
		/// The base scale as a number; 0 when it is not one.
		/// </summary>
		public float BaseValue { get { return ParseValue(BaseScale); } }

		public MeasureUnit BaseUnit { get { return BaseUnits; } }

		/// <summary>
		/// The target scale as a number; 0 when it is not one.
		/// </summary>
		public float TargetValue { get { return ParseValue(TargetScale); } }

		public MeasureUnit TargetUnit { get { return TargetUnits; } }

		static float ParseValue( String pValue )
		{
			float fValue;
			return float.TryParse(pValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) ? fValue : 0f;
		}

		/// <summary>
		/// Two scales are equal when both axes have the same values and units.
		/// </summary>
		public override bool Equals( object pOther )
		{
			Scale oOther = pOther as Scale;
			return oOther != null
				&& BaseValue == oOther.BaseValue && TargetValue == oOther.TargetValue && Equals(BaseUnits, oOther.BaseUnits) && Equals(TargetUnits, oOther.TargetUnits)
				&& ParseValue(YBaseScale) == ParseValue(oOther.YBaseScale) && ParseValue(YTargetScale) == ParseValue(oOther.YTargetScale) && Equals(YBaseUnits, oOther.YBaseUnits) && Equals(YTargetUnits, oOther.YTargetUnits);
		}

		public override int GetHashCode()
		{
			return BaseValue.GetHashCode() ^ TargetValue.GetHashCode();
		}

		/// <summary>
		/// The X axis scale as it is shown, e.g. "1 in = 10 ft".
		/// </summary>
		public override String ToString()
		{
			return BaseScale + " " + BaseUnits + " = " + TargetScale + " " + TargetUnits;
		}

		/// <summary>
		/// Gets the base scale
		/// </summary>
		public String BaseScale
		{
			get;
			// The private setters make the scale read only after it is built.
			private set;
		}

		/// <summary>
		/// Gets the target scale
		/// </summary>
		public String TargetScale
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the base units
		/// </summary>
		public MeasureUnit BaseUnits
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the target units
		/// </summary>
		public MeasureUnit TargetUnits
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the base scale
		/// </summary>
		public String YBaseScale
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the target scale
		/// </summary>
		public String YTargetScale
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the base units
		/// </summary>
		public MeasureUnit YBaseUnits
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the target units
		/// </summary>
		public MeasureUnit YTargetUnits
		{
			get;
			private set;
		}
	}
}
