namespace Mirilix.Core.Application.Thumbnails
{
    /// <summary>
    /// One page thumbnail of the thumbnail dock; the platform factory creates it.
    /// </summary>
    public interface IThumbnailModel
    {
    }
}
