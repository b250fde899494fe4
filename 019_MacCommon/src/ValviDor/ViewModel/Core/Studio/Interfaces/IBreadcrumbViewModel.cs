using System.Windows.Input;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// One step of the path from the project root to the folder the explorer shows; its command
    /// goes back to that folder.
    /// </summary>
    public interface IBreadcrumbViewModel
    {
        string Text { get; }

        string Icon { get; }

        ICommand Command { get; }
    }
}
