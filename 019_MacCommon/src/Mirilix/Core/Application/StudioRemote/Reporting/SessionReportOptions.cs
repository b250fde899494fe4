namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// Stored options of a session report; SavedSessionID names the session they were last
    /// used for.
    /// </summary>
    public class SessionReportOptions
    {
        public string SavedSessionID { get; set; }
    }
}
