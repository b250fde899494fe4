namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// What the explorer's content area shows. The documents explorer goes Loading, then Results,
    /// Empty (the folder holds nothing) or NoResults (the search matches nothing), or Error; the
    /// drawings explorer starts Initialized and shows Normal, or Updating while it reloads.
    /// </summary>
    public enum ExplorerState
    {
        Initialized,
        Loading,
        Normal,
        Updating,
        Results,
        Empty,
        NoResults,
        Error,
        CombineFiles
    }
}
