namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A project file to check out into a new session.
    /// </summary>
    public class CheckoutProjectFileToSessionArgs
    {
        public CheckoutProjectFileToSessionArgs(ProjectFileNode pFile)
        {
            File = pFile;
        }

        public ProjectFileNode File { get; private set; }
    }
}
