namespace ValviDor.ViewModel.Core.Interfaces
{
	/// <summary>
	/// Works out how a page (or the selected part of it) is laid on the paper.
	/// </summary>
	public interface IPrintPageAdjuster
	{
		/// <summary>
		/// pInputWidth and pInputHeight are the size of what is printed and pPageWidth and
		/// pPageHeight the paper's printable size, all in points.
		/// </summary>
		PrintPageMetrics GetAdjustedPrintPageMetrics(IPrintConfigurationViewModel pConfig, float pInputWidth, float pInputHeight, float pPageWidth, float pPageHeight);
	}
}
