namespace Mirilix.Core.Application.Thumbnails
{
    /// <summary>
    /// The view that shows a document's thumbnails: its width, the active page it marks and
    /// whether it shows page labels.
    /// </summary>
    public interface IThumbnailView
    {
        int Width { get; }

        int ActivePageIndex { get; set; }

        bool ShowPageLabels { get; set; }
    }
}
