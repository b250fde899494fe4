using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Finishing a session: what happens to its documents, whether a report is made and where,
    /// and which attendees (by user id in UserIds) the finish applies to.
    /// </summary>
    public class FinalizeSessionViewModel : AStudioDialogViewModel
    {
        /// <summary>
        /// An attendee row of the finish dialog, checked when the attendee is included.
        /// </summary>
        public class SessionAttendeeRow
        {
            public SessionAttendeeRow(StudioSessionAttendee pSessionAttendee)
            {
                SessionAttendee = pSessionAttendee;
                Checked = true;
            }

            public StudioSessionAttendee SessionAttendee { get; private set; }

            public bool Checked { get; set; }
        }

        string _reportPath;
        string _specifiedFolderPath;
        bool _sessionSubfolderEnabled;
        bool _closeFiles;

        public FinalizeSessionViewModel(StudioSession pSession, IEnumerable<StudioSessionAttendee> pAttendees)
        {
            Session = pSession;
            AttendeeList = new List<SessionAttendeeRow>();
            foreach (var attendee in pAttendees)
            {
                AttendeeList.Add(new SessionAttendeeRow(attendee));
            }
            UserIds = new List<string>();
            ReportPathList = new List<string>();
            DirectoryPathList = new List<string>();
            ReportEnabled = true;
        }

        public StudioSession Session { get; private set; }

        public List<SessionAttendeeRow> AttendeeList { get; private set; }

        public List<string> UserIds { get; private set; }

        public SaveOption SaveOption { get; set; }

        public bool ReportEnabled { get; set; }

        /// <summary>
        /// The folder the report is written to; the dialog selects it when it changes.
        /// </summary>
        public string ReportPath
        {
            get { return _reportPath; }
            set
            {
                _reportPath = value;
                NotifyPropertyChanged("ReportPath");
            }
        }

        /// <summary>
        /// The folder the documents are saved in with SaveOption.SaveInFolder.
        /// </summary>
        public string SpecifiedFolderPath
        {
            get { return _specifiedFolderPath; }
            set
            {
                _specifiedFolderPath = value;
                NotifyPropertyChanged("OutputFolder");
            }
        }

        public List<string> ReportPathList { get; private set; }

        public List<string> DirectoryPathList { get; private set; }

        public bool SessionSubfolderEnabled
        {
            get { return _sessionSubfolderEnabled; }
            set { SetValue(ref _sessionSubfolderEnabled, value); }
        }

        public bool CloseFiles
        {
            get { return _closeFiles; }
            set { SetValue(ref _closeFiles, value); }
        }

        public ICommand SelectReportPath { get; set; }

        public ICommand SelectOutputFolder { get; set; }

        public ICommand ShowReportSettingsOptions { get; set; }
    }
}
