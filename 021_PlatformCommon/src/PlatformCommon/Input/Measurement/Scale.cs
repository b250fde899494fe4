using System;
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
