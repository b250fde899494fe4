using System;
using System.Collections.Generic;
using Mirilix.Core.Application.ViewModel;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A project row of the Studio tab's navigator, with the sessions held in the project as its
    /// children.
    /// </summary>
    public class DockTabStudioItemProjectViewModel : BaseViewModel
    {
        private bool _hasOpenedTabs;
        private bool _isInProgress;

        public DockTabStudioItemProjectViewModel(string pId, string pName, string pIcon, string pOwnerEmail, DateTime pCreationTime)
        {
            Id = pId;
            Name = pName;
            Icon = pIcon;
            OwnerEmail = pOwnerEmail;
            CreationTime = pCreationTime;
            ProjectSessions = new List<DockTabStudioItemSessionViewModel>();
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Icon { get; private set; }

        public string OwnerEmail { get; private set; }

        public DateTime CreationTime { get; private set; }

        public List<DockTabStudioItemSessionViewModel> ProjectSessions { get; private set; }

        public bool HasSessions
        {
            get { return ProjectSessions.Count > 0; }
        }

        /// <summary>
        /// The project has a dashboard or document tab open; its name is shown bold.
        /// </summary>
        public bool HasOpenedTabs
        {
            get { return _hasOpenedTabs; }
            set
            {
                if (_hasOpenedTabs != value)
                {
                    _hasOpenedTabs = value;
                    NotifyPropertyChanged(nameof(HasOpenedTabs));
                }
            }
        }

        /// <summary>
        /// The project is being opened; its icon gives way to a spinner.
        /// </summary>
        public bool IsInProgress
        {
            get { return _isInProgress; }
            set
            {
                if (_isInProgress != value)
                {
                    _isInProgress = value;
                    NotifyPropertyChanged(nameof(IsInProgress));
                }
            }
        }
    }
}
