using System;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A project file to check out; Completed runs when the check-out has ended, and OpenFile
    /// tells whether the file is opened then.
    /// </summary>
    public class CheckoutFileArgs
    {
        public CheckoutFileArgs(ProjectFileNode pFile, Action pCompleted, bool pOpenFile)
        {
            File = pFile;
            Completed = pCompleted;
            OpenFile = pOpenFile;
        }

        public ProjectFileNode File { get; private set; }

        public Action Completed { get; private set; }

        public bool OpenFile { get; private set; }
    }
}
