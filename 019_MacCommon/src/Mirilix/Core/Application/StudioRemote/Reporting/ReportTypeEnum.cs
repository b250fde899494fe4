namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// What a session report is made as: a summary of the markups, a PDF package of the session's documents with the summary, or the documents combined into one PDF with the summary.
    /// </summary>
    public enum ReportTypeEnum
    {
        Summary,
        PdfPackage,
        Combine
    }
}
