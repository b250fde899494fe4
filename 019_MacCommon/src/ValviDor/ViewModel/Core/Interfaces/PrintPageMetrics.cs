namespace ValviDor.ViewModel.Core.Interfaces
{
	/// <summary>
	/// How a page is drawn on the paper: the scale, the rotation in degrees and where its
	/// corner goes, in points.
	/// </summary>
	public class PrintPageMetrics
	{
		public float Scale { get; set; }

		public int Rotation { get; set; }

		public float XTranslation { get; set; }

		public float YTranslation { get; set; }
	}
}
