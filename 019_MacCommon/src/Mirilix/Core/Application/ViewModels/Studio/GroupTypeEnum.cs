namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Kind of an entry in a permissions list: the default entry every user falls under, a
    /// group, a single user, or a government agent group.
    /// </summary>
    public enum GroupTypeEnum
    {
        Default,
        Group,
        User,
        AgentGovernment
    }
}
