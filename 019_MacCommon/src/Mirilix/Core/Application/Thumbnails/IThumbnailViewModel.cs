namespace Mirilix.Core.Application.Thumbnails
{
    /// <summary>
    /// The thumbnails of a document as the thumbnail dock shows them; the platform factory creates it.
    /// </summary>
    public interface IThumbnailViewModel
    {
    }
}
