namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// The server's id of a project item or a session.
    /// </summary>
    public class StudioItemId
    {
        public StudioItemId(string pValue)
        {
            Value = pValue;
        }

        public string Value { get; private set; }
    }
}
