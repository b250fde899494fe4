using Mirilix.Core.Application.StudioRemote.Reporting;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The settings of a session report: its kind, title, notes, paper and what it lists.
    /// </summary>
    public class SessionReportViewModel : AStudioDialogViewModel
    {
        public SessionReportViewModel(string pSessionID, string pSessionName, SessionReportOptions pOptions)
        {
            SessionID = pSessionID;
            SessionName = pSessionName;
            Options = pOptions;
            // A report lists the attendees, the documents and every column of the record unless
            // the user turns them off; entries the record's filters hide are left out unless asked for.
            IncludeAttendeesList = true;
            IncludeDocumentsList = true;
            IncludeDateColumn = true;
            IncludeTimeColumn = true;
            IncludeDocumentColumn = true;
            IncludePageColumn = true;
        }

        public string SessionID { get; private set; }

        public string SessionName { get; private set; }

        public SessionReportOptions Options { get; private set; }

        public ReportTypeEnum ReportType { get; set; }

        public string Title { get; set; }

        public string NotesHeading { get; set; }

        public string NotesBody { get; set; }

        public PageSizeEnum PageSize { get; set; }

        public PageOrientationEnum PageOrientation { get; set; }

        public bool IncludeAttendeesList { get; set; }

        public bool IncludeDocumentsList { get; set; }

        public bool IncludeFilteredRecordItems { get; set; }

        public bool IncludeDateColumn { get; set; }

        public bool IncludeTimeColumn { get; set; }

        public bool IncludeDocumentColumn { get; set; }

        public bool IncludePageColumn { get; set; }
    }
}
