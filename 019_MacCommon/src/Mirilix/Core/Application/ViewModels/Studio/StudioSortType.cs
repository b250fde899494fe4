namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The orders the Studio lists can be sorted in.
    /// </summary>
    public enum StudioSortType
    {
        Alphabetical,
        AlphabeticDescending,
        Alpha,
        Date,
        Time,
        History
    }
}
