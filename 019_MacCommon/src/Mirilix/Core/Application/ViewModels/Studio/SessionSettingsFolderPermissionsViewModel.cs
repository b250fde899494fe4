using System;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The Folder Permissions page of a project: each folder's level for the selected user or
    /// group. The folders come from the project's root folder.
    /// </summary>
    public class SessionSettingsFolderPermissionsViewModel : ASessionSettingsPermissionsViewModel<RESTProjectFolderPermissionLevel>
    {
        readonly Func<Task<IStudioProjectFolder>> _getRootFolder;

        public SessionSettingsFolderPermissionsViewModel(Func<Task<IStudioProjectFolder>> pGetRootFolder)
        {
            _getRootFolder = pGetRootFolder;
        }

        public Task<IStudioProjectFolder> GetRootFolder()
        {
            return _getRootFolder();
        }
    }
}
