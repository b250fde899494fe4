using Mirilix.Core.Application.API.Studio.Models;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// A Studio session as its settings show it. Only the session's host may rename it.
    /// </summary>
    public class SessionModel : IStudioItemModel
    {
        public SessionModel(string pID, string pName, bool pIsHost)
        {
            ID = pID;
            Name = pName;
            IsHost = pIsHost;
        }

        public string ID { get; private set; }

        public string Name { get; private set; }

        public bool IsHost { get; private set; }

        public bool CanChangeName()
        {
            return IsHost;
        }
    }
}
