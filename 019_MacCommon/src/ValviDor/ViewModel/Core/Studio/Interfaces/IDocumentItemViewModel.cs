using Mac.Common.Utility;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A folder or file tile of the documents explorer: a large icon, a thumbnail once one is
    /// made, a badge, the sync toggle and the upload progress.
    /// </summary>
    public interface IDocumentItemViewModel : ISyncItemViewModel
    {
        GenericIconResult LargeIcon { get; }

        /// <summary>
        /// Its Result is the PNG bytes of the first page, or null.
        /// </summary>
        GenericIconResult Thumbnail { get; }

        string BadgeIcon { get; }

        string BadgeToolTip { get; }

        bool IsUploadInProgress { get; }

        double UploadProgress { get; }
    }
}
