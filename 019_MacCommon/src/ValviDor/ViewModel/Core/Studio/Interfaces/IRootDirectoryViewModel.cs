namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// The project's top folder, the first row of the navigation tree.
    /// </summary>
    public interface IRootDirectoryViewModel : IDirectoryViewModel
    {
    }
}
