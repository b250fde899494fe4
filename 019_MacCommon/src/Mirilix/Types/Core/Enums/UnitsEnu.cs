using System;

namespace Mirilix.Types.Core.Enums
{
	/// <summary>
	/// The length units the program shows and converts values in, under the names its views and
	/// converters use.
	/// </summary>
	public enum UnitsEnu
	{
		None,
		Inch,
		Centimeter,
		Millimeter,
		Point,
		PicaInch,
		Inches,
		MillimetersCentimeters,
		Points,
		PicasDecimal,
		In,
		Cm,
		Mm,
		M,
		Pt
	}
}
