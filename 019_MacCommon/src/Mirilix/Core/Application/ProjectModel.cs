using Mirilix.Core.Application.API.Studio.Models;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// A Studio project as its settings show it. Its name is not changed from here.
    /// </summary>
    public class ProjectModel : IStudioItemModel
    {
        public ProjectModel(string pID, string pName)
        {
            ID = pID;
            Name = pName;
        }

        public string ID { get; private set; }

        public string Name { get; private set; }

        public bool CanChangeName()
        {
            return false;
        }
    }
}
