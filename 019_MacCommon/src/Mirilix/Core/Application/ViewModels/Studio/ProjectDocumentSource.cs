using System;
using System.IO;
using Mirilix.PDF.Dependencies;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A Studio project file opened as a document from its local copy. A revision or a project
    /// copy is never saved back. Check-out and check-in need the signed-in Studio client; with
    /// none, both are refused.
    /// </summary>
    public class ProjectDocumentSource : IDocumentSource, IDMSDocumentPaths
    {
        bool _isReadOnly = true;

        public ProjectDocumentSource(IStudioProjectFile pProjectFile, string pProjectId, string pRemoteFilePath, string pLocalFilePath, bool pIsRevisionDocument, bool pIsProjectCopy)
        {
            ProjectFile = pProjectFile;
            ProjectId = pProjectId;
            RemoteFilePath = pRemoteFilePath;
            LocalFilePath = pLocalFilePath;
            IsRevisionDocument = pIsRevisionDocument;
            IsProjectCopy = pIsProjectCopy;
        }

        /// <summary>
        /// Raised when the file becomes editable (checked out) or read-only again.
        /// </summary>
        public event Action OnReadOnlyChanged;

        public IStudioProjectFile ProjectFile { get; private set; }

        public string ProjectId { get; private set; }

        public string RemoteFilePath { get; private set; }

        public string LocalFilePath { get; private set; }

        public bool IsRevisionDocument { get; private set; }

        public bool IsProjectCopy { get; private set; }

        /// <summary>
        /// The local copy and the server's copy were both changed.
        /// </summary>
        public bool IsInConflict { get; set; }

        /// <summary>
        /// The local copy was changed without the file being checked out.
        /// </summary>
        public bool IsRogueEdit { get; set; }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }
                _isReadOnly = value;
                OnReadOnlyChanged?.Invoke();
            }
        }

        public bool IsAvailable(bool pRefresh = false)
        {
            return !string.IsNullOrEmpty(LocalFilePath) && File.Exists(LocalFilePath);
        }

        /// <summary>
        /// Only a checked-out project file may be edited; revisions and copies never.
        /// </summary>
        public bool CanEdit(bool pRefresh = false)
        {
            return !IsRevisionDocument && !IsProjectCopy && !IsReadOnly;
        }

        public bool AutomatedCheckout(int pProgressID)
        {
            return false;
        }

        public bool AutomatedCheckin(int pProgressID, string pComments)
        {
            return false;
        }
    }
}
