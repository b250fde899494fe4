namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A project file whose local changes are given up for the server's copy.
    /// </summary>
    public class RevertChangesArgs
    {
        public RevertChangesArgs(ProjectFileNode pFile)
        {
            File = pFile;
        }

        public ProjectFileNode File { get; private set; }
    }
}
