namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// One piece of work in a project's activity list, such as an upload, with its progress.
    /// </summary>
    public interface IProjectActivityItemViewModel
    {
        string Description { get; }
        float Progress { get; }
        bool HasProgress { get; }

        /// <summary>
        /// Stops the work.
        /// </summary>
        void Cancel();
    }
}
