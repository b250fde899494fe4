namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// Orientation of a session report's pages.
    /// </summary>
    public enum PageOrientationEnum
    {
        Portrait,
        Landscape
    }
}
