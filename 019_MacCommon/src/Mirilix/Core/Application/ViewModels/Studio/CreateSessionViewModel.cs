using System;
using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A new session as set up in the create-session dialog: its name, expiry, the documents to
    /// upload and the rights attendees get. CreateSessionCommand sends it to the server.
    /// </summary>
    public class CreateSessionViewModel : AStudioDialogViewModel
    {
        List<FileModel> _addedDocuments = new List<FileModel>();
        bool _isBusy;
        bool _sessionExpires;

        public string SessionName { get; set; }

        public List<FileModel> AddedDocuments
        {
            get { return _addedDocuments; }
            set { SetValue(ref _addedDocuments, value); }
        }

        public FileModel SelectedDocument { get; set; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetValue(ref _isBusy, value); }
        }

        public bool SessionExpires
        {
            get { return _sessionExpires; }
            set { SetValue(ref _sessionExpires, value); }
        }

        public DateTime SessionExpirationDate { get; set; }

        public bool CanSaveAs { get; set; }

        public bool CanPrint { get; set; }

        public bool CanMarkup { get; set; }

        public bool SendMarkupAlerts { get; set; }

        public bool CanAddDocuments { get; set; }

        /// <summary>
        /// Only invited attendees may join; others wait for the host's approval.
        /// </summary>
        public bool RestrictAttendees { get; set; }

        public ICommand AddSessionDocumentsCommand { get; set; }

        public ICommand AddOpenFilesCommand { get; set; }

        public ICommand RemoveSessionDocumentCommand { get; set; }

        public IAsyncCommand CreateSessionCommand { get; set; }
    }
}
