namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A project by its id on a Studio server.
    /// </summary>
    public class StudioProjectId
    {
        public StudioProjectId(StudioEndpoint pEndpoint, string pProjectId)
        {
            Endpoint = pEndpoint;
            ProjectId = pProjectId;
        }

        public StudioEndpoint Endpoint { get; private set; }

        public string ProjectId { get; private set; }
    }
}
