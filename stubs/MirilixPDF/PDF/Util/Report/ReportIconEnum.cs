// Stand-in for the PDF engine: ReportIconEnum, the icons a report can ask the platform for.
namespace Mirilix.PDF.Util.Report
{
	public enum ReportIconEnum
	{
		MovieIcon
	}
}
