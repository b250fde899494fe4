using System.Collections.Generic;
using Mirilix.Core.Framework;
using Mirilix.Studio.Client.SDK.Projects;
using Resources = Mirilix.Apple.Resources.Resources;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Sharing a project file by link: how long the link lasts, whether it needs a password and
    /// whether the markups are flattened. OkCommand asks the server for the link with the
    /// password (empty for none); ShareLink holds the link it gave.
    /// </summary>
    public class ShareLinkViewModel : AStudioDialogViewModel
    {
        public enum ShareFileOptionsEnum
        {
            Project,
            OneDay
        }

        bool _passwordRequired;
        bool _isBusy;
        ShareFileOptionsEnum _selectedShareFileDuration;

        public ShareLinkViewModel(IStudioProject pCurrentProject, ProjectFileNode pCurrentNode)
        {
            CurrentProject = pCurrentProject;
            CurrentNode = pCurrentNode;
            AvailableShareFileOptions = new List<ShareFileOptionsEnum> { ShareFileOptionsEnum.Project, ShareFileOptionsEnum.OneDay };
        }

        public IStudioProject CurrentProject { get; private set; }

        public ProjectFileNode CurrentNode { get; private set; }

        public List<ShareFileOptionsEnum> AvailableShareFileOptions { get; private set; }

        public ShareFileOptionsEnum SelectedShareFileDuration
        {
            get { return _selectedShareFileDuration; }
            set { SetValue(ref _selectedShareFileDuration, value); }
        }

        public bool PasswordRequired
        {
            get { return _passwordRequired; }
            set { SetValue(ref _passwordRequired, value); }
        }

        public bool Flatten { get; set; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetValue(ref _isBusy, value); }
        }

        public string ShareLink { get; set; }

        public IAsyncCommand OkCommand { get; set; }

        /// <summary>
        /// Null when the password and its repeat can be used; otherwise the message to show: a
        /// password is required, or the two entries differ.
        /// </summary>
        public string PasswordsMatch(string pPassword, string pConfirmation)
        {
            if (string.IsNullOrEmpty(pPassword))
            {
                return Resources.StrPasswordRequired;
            }
            if (pPassword != pConfirmation)
            {
                return Resources.StrPasswordsDontMatchError;
            }
            return null;
        }
    }
}
