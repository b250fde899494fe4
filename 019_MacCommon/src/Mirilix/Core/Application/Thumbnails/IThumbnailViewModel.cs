using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Core.Application.Thumbnails
{
    /// <summary>
    /// The thumbnails of a document as the thumbnail dock shows them; the platform factory creates it.
    /// </summary>
    public interface IThumbnailViewModel
    {
        /// <summary>
        /// One thumbnail per page, in page order.
        /// </summary>
        List<IThumbnailModel> ThumbnailItems { get; }

        int ColumnCount { get; }

        int RowCount { get; }

        int SelectedThumbnailCount { get; }

        /// <summary>
        /// The page indices of the selected thumbnails, in page order.
        /// </summary>
        List<int> SelectedThumbnailIndices();

        /// <summary>
        /// The selected page indices with the active page added, in page order.
        /// </summary>
        List<int> GetActivePageAndSelectedPageIndices();

        void DeselectAll();

        /// <summary>
        /// Shows the thumbnails of the context's document; null clears them.
        /// </summary>
        void SetDocumentContext(IDocumentContextCore pContext);

        /// <summary>
        /// Fits the columns into the view's width at the given box size and, when asked, resizes
        /// the thumbnails to the box.
        /// </summary>
        void SetBoxSize(IThumbnailView pView, int pBoxSize, bool pResizeItems);
    }
}
