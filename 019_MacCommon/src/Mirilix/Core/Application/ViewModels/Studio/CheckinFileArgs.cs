using System;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A project file to check in from its folder, with the comment for the revision (null to
    /// ask for one); Completed runs when the check-in has ended.
    /// </summary>
    public class CheckinFileArgs
    {
        public CheckinFileArgs(ProjectFolderNode pParentFolder, ProjectFileNode pFile, Action pCompleted, string pComment)
        {
            ParentFolder = pParentFolder;
            File = pFile;
            Completed = pCompleted;
            Comment = pComment;
        }

        public ProjectFolderNode ParentFolder { get; private set; }

        public ProjectFileNode File { get; private set; }

        public Action Completed { get; private set; }

        public string Comment { get; private set; }
    }
}
