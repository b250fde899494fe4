using System;
using ValviDor.ViewModel.Core.Studio;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A project file: its badge, its upload progress and the facts the details columns show.
    /// </summary>
    public interface IFileViewModel : IStudioItemViewModel
    {
        string BadgeIcon { get; }

        string BadgeToolTip { get; }

        bool IsUploadInProgress { get; }

        /// <summary>
        /// From 0 to 100.
        /// </summary>
        double UploadProgress { get; }

        DateTime Created { get; }

        string CheckedOutBy { get; }

        long Size { get; }

        string Extension { get; }

        AsyncResult<IFileHistoryViewModel> History { get; }
    }
}
