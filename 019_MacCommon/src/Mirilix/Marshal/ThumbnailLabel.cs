namespace Mirilix.Marshal
{
    /// <summary>
    /// The labels a page thumbnail can show under it; the thumbnail label policies keep one
    /// on/off state per label.
    /// </summary>
    public enum ThumbnailLabel
    {
        ShowPageNumber,
        ShowPageScale
    }
}
