namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A tree row with children; it keeps whether the user left it open.
    /// </summary>
    public interface IDocumentCollectionViewModel : IStudioItemViewModel
    {
        bool IsExpanded { get; set; }
    }
}
