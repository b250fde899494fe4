using System;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// The last check-in of a project file, as the details columns show it.
    /// </summary>
    public interface IFileHistoryViewModel
    {
        string LastCheckedInBy { get; }

        DateTime LastModified { get; }
    }
}
