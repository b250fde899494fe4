using System;

namespace Mirilix.PDF
{
	public partial class PreferenceKeg
	{
		/// <summary>
		/// Width and height in points of the report paper sizes, in the order of
		/// SummarySupport.PageSizeEnum: Letter, Tabloid, Legal, Executive, A4, A3.
		/// </summary>
		static readonly float [,] s_oReportPageSizes = {
			{ 612f, 792f },
			{ 792f, 1224f },
			{ 612f, 1008f },
			{ 522f, 756f },
			{ 595.28f, 841.89f },
			{ 841.89f, 1190.55f }
		};

		/// <summary>
		/// The page size of a report (summary) for the paper size given by its index; landscape swaps
		/// width and height. An index outside the list gives Letter.
		/// </summary>
		public void GetReportPageDimensions (int pPageSize, bool pLandscape, out float pWidth, out float pHeight)
		{
			int index = pPageSize >= 0 && pPageSize < s_oReportPageSizes.GetLength (0) ? pPageSize : 0;
			pWidth = s_oReportPageSizes [index, 0];
			pHeight = s_oReportPageSizes [index, 1];
			if (pLandscape) {
				float width = pWidth;
				pWidth = pHeight;
				pHeight = width;
			}
		}
	}
}
