// Stand-in for the PDF engine's shared types: MeasureUnit.

namespace Mirilix.Types.Core.Measurements
{
	/// <summary>A unit of measurement: its abbreviation and how many PDF points (1/72 inch) make one of it.</summary>
	public partial class MeasureUnit
	{
		public MeasureUnit (string pName, float pPointsPerUnit, int pPrecision = 2)
		{
			Name = pName;
			PointsPerUnit = pPointsPerUnit;
			Precision = pPrecision;
		}

		public string Name { get; set; }
		public string Display => Name;
		public float PointsPerUnit { get; set; }
		public int Precision { get; set; }

		public override string ToString () => Name;
	}
}
