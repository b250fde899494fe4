// Stand-in for the PDF engine: IReportTracker, the progress and cancel callback of a report being built.
namespace Mirilix.PDF.Util.Report
{
	public interface IReportTracker
	{
		bool Canceled { get; set; }

		void UpdateProgress ();

		void ResetProgress (float pFactor);

		void SetProgressText (string pText);
	}
}
