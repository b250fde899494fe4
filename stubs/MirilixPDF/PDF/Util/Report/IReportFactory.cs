// Stand-in for the PDF engine: IReportFactory, the platform's supplier of the report builder's icons.
namespace Mirilix.PDF.Util.Report
{
	public interface IReportFactory
	{
		IconLoader CreateIconLoader (ReportIconEnum pIcon);
	}
}
