using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The level the selected user or group has in one project folder, by the folder's id.
    /// </summary>
    public class FolderPermissionModel : IPermissionModel
    {
        public FolderPermissionModel(int pFolderId, RESTProjectFolderPermissionLevel pLevel)
        {
            Type = pFolderId;
            Level = pLevel;
        }

        public int Type { get; private set; }

        public RESTProjectFolderPermissionLevel Level { get; private set; }

        public int Allow
        {
            get { return (int)Level; }
        }
    }
}
