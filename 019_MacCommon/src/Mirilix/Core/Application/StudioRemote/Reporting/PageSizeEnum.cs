namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// Paper size of a session report.
    /// </summary>
    public enum PageSizeEnum
    {
        Letter,
        Tabloid,
        Legal,
        Executive,
        A4,
        A3
    }
}
