namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// What made a revision of a project item.
    /// </summary>
    public enum RESTProjectItemOperationType
    {
        Add,
        Checkin,
        Copy,
        Move
    }
}
