using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework;
using Mirilix.Framework.Util;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar
{
    /// <summary>
    /// The toolbar of a Studio project with no markup selected: for a project file open in a tab,
    /// its details (who added it, when, its last upload and its size), its check-out state with
    /// the check-in and check-out menu, and its activity (the uploads of its revisions); for the
    /// project's dashboard, the project menu with sync and settings.
    /// </summary>
    public class StudioDynamicPropertiesToolbar : IDynamicPropertiesToolbar, INotifyPropertyChanged
    {
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components = new List<BaseDynamicPropertiesToolbarComponent>();
        private readonly StudioViewModel _studio;
        private readonly ProjectDocumentSource _source;
        private readonly Mirilix.PDF.Document _document;
        private IList<IProjectActivityItemViewModel> _activities = new List<IProjectActivityItemViewModel>();
        private List<RESTProjectItemRevision> _revisions = new List<RESTProjectItemRevision>();

        /// <summary>
        /// The toolbar of the project file shown last, kept while that file stays the one shown, so
        /// one toolbar follows its check-out state.
        /// </summary>
        private static StudioDynamicPropertiesToolbar s_documentToolbar;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The toolbar of a project file open in a tab: it follows the file's check-out state.
        /// </summary>
        public StudioDynamicPropertiesToolbar(StudioViewModel pStudio, ProjectDocumentSource pSource, Mirilix.PDF.Document pDocument)
        {
            _studio = pStudio;
            _source = pSource;
            _document = pDocument;
            _components.Add(new StudioProjectDocumentInfoDynamicPropertiesToolbarComponent
            {
                SourceObject = this,
                FileNamePath = nameof(FileName),
                PageCountPath = nameof(PageCount),
                AuthorPath = nameof(Author),
                CreatedPath = nameof(Created),
                LastModifiedPath = nameof(LastModified),
                SizePath = nameof(Size),
                CanEditPath = nameof(CanOpenInfo)
            });
            _components.Add(new StudioProjectDocumentStatusDynamicPropertiesToolbarComponent { SourceObject = this, StatusPath = nameof(Status) });
            _components.Add(new StudioProjectActivityDynamicPropertiesToolbarComponent
            {
                SourceObject = this,
                BindingPath = nameof(Activities),
                ClearActivitiesCommandPath = nameof(ClearActivitiesCommand)
            });
            ClearActivitiesCommand = new RelayCommand(o => Activities = new List<IProjectActivityItemViewModel>());
            _source.OnReadOnlyChanged += HandleReadOnlyChanged;
            ListActivities();
        }

        /// <summary>
        /// The toolbar of a project's dashboard: the project menu acts on the project's view model.
        /// </summary>
        public StudioDynamicPropertiesToolbar(ProjectDashboardViewModel pDashboard)
        {
            _components.Add(new StudioProjectDashboardInfoFlyoutDynamicPropertiesToolbarComponent
            {
                SourceObject = pDashboard.ProjectViewModel,
                SyncCommandPath = nameof(StudioProjectViewModel.SyncProjectFilesCommand),
                ProjectSettingsCommandPath = nameof(StudioProjectViewModel.LaunchSettingsCommand)
            });
        }

        /// <summary>
        /// The Studio toolbar with no markup selected: the dashboard's when a project's dashboard is
        /// shown, else the project file's when the document shown is one; null for anything else.
        /// </summary>
        public static IDynamicPropertiesToolbar For(StudioViewModel pStudio, Mirilix.PDF.Document pDocument, ProjectDashboardViewModel pDashboard)
        {
            if (pDashboard != null)
                return new StudioDynamicPropertiesToolbar(pDashboard);
            var source = pDocument?.DMSDocument as ProjectDocumentSource;
            if (source == null)
                return null;
            if (s_documentToolbar?._source != source)
            {
                if (s_documentToolbar != null)
                    s_documentToolbar._source.OnReadOnlyChanged -= s_documentToolbar.HandleReadOnlyChanged;
                s_documentToolbar = new StudioDynamicPropertiesToolbar(pStudio, source, pDocument);
            }
            return s_documentToolbar;
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components
        {
            get { return _components; }
        }

        /// <summary>
        /// The details flyout is offered while the file's copy is on this computer.
        /// </summary>
        public bool CanOpenInfo
        {
            get { return _source.IsAvailable(); }
        }

        /// <summary>
        /// The file's name in the project.
        /// </summary>
        public string FileName
        {
            get { return System.IO.Path.GetFileName(_source.RemoteFilePath); }
        }

        public int PageCount
        {
            get { return _document.Pages.Count; }
        }

        /// <summary>
        /// Who added the file to the project.
        /// </summary>
        public string Author
        {
            get { return _revisions.LastOrDefault()?.UserEmail; }
        }

        public DateTimeOffset? Created
        {
            get { return _revisions.Count == 0 ? (DateTimeOffset?)null : new DateTimeOffset(_revisions.Last().Timestamp); }
        }

        /// <summary>
        /// When its latest revision was uploaded.
        /// </summary>
        public DateTimeOffset? LastModified
        {
            get { return _revisions.Count == 0 ? (DateTimeOffset?)null : new DateTimeOffset(_revisions.First().Timestamp); }
        }

        /// <summary>
        /// The size of its copy on this computer in bytes.
        /// </summary>
        public double Size
        {
            get { return CanOpenInfo ? new System.IO.FileInfo(_source.LocalFilePath).Length : 0; }
        }

        /// <summary>
        /// Who has the file: nobody, someone else, the signed-in user, or a session.
        /// </summary>
        public ProjectFileState Status
        {
            get
            {
                var info = _source.ProjectFile.Info;
                if (info.SessionId != null)
                    return ProjectFileState.InSession;
                if (string.IsNullOrEmpty(info.LockOwner))
                    return ProjectFileState.Available;
                return info.LockOwner == _studio.StudioUser?.Email ? ProjectFileState.CheckedOutBySelf : ProjectFileState.CheckedOut;
            }
        }

        /// <summary>
        /// The uploads of the file's revisions, newest first.
        /// </summary>
        public IList<IProjectActivityItemViewModel> Activities
        {
            get { return _activities; }
            private set
            {
                _activities = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Activities)));
            }
        }

        public ICommand ClearActivitiesCommand { get; private set; }

        /// <summary>
        /// Checked out, checked in or the check-out undone: the state, and a check-in's upload.
        /// </summary>
        private void HandleReadOnlyChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            ListActivities();
        }

        private async void ListActivities()
        {
            StudioProjectViewModel project;
            if (!_studio.ActiveProjects.TryGetValue(_source.ProjectId, out project) || !(project.Project is StudioProject studioProject))
                return;
            List<RESTProjectItemRevision> revisions;
            try
            {
                revisions = await studioProject.GetHistory((StudioProjectFile)_source.ProjectFile);
            }
            catch (Exception e)
            {
                // offline, or the server refused: the list stays as it was
                Mirilix.PDF.Util.PDFUtil.Report.Err(e, "Listing the activity of " + _source.RemoteFilePath);
                return;
            }
            revisions.Reverse();
            MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
            {
                _revisions = revisions;
                foreach (string name in new[] { nameof(Author), nameof(Created), nameof(LastModified), nameof(Size) })
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
                Activities = revisions.Select(r => (IProjectActivityItemViewModel)new RevisionUpload(_source.ProjectFile.Name, r)).ToList();
            });
        }

        /// <summary>
        /// One revision of the file as it was uploaded: done, so it has no progress to show.
        /// </summary>
        private class RevisionUpload : IProjectActivityItemViewModel
        {
            public RevisionUpload(string pName, RESTProjectItemRevision pRevision)
            {
                Description = string.Format(CultureInfo.CurrentCulture, "{0} {1} ({2}, {3}, {4:g}){5}", pName, pRevision.RevisionNumber,
                    pRevision.OperationType, pRevision.UserEmail, pRevision.Timestamp.ToLocalTime(),
                    string.IsNullOrEmpty(pRevision.Comment) ? string.Empty : ": " + pRevision.Comment);
            }

            public string Description { get; private set; }

            public float Progress
            {
                get { return 1; }
            }

            public bool HasProgress
            {
                get { return false; }
            }

            /// <summary>
            /// The upload is over: there is nothing to stop.
            /// </summary>
            public void Cancel()
            {
            }
        }
    }
}
