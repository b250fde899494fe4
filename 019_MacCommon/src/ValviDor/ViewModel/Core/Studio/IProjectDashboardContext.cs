namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// Where a Studio project's dashboard is shown, such as a document tab.
    /// </summary>
    public interface IProjectDashboardContext
    {
    }
}
