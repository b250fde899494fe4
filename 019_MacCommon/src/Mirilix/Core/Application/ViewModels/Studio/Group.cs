namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A user or group that rights are given to in session or project settings.
    /// </summary>
    public class Group
    {
        public Group(string pName, GroupTypeEnum pType)
        {
            Name = pName;
            Type = pType;
        }

        public string Name { get; private set; }

        public GroupTypeEnum Type { get; private set; }
    }
}
