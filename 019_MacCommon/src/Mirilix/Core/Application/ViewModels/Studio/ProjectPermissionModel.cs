/*
 * Pairs a project permission type with its setting and exposes both as integers through
 * IPermissionModel, so project and session rights can be handled the same way.
 */
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A project-wide right of the selected user or group, with its setting.
    /// </summary>
    public class ProjectPermissionModel : IPermissionModel
    {
        public ProjectPermissionModel(RESTProjectPermissionType pPermissionType, RESTPermissionSetting pSetting)
        {
            PermissionType = pPermissionType;
            Setting = pSetting;
        }

        public RESTProjectPermissionType PermissionType { get; private set; }

        public RESTPermissionSetting Setting { get; private set; }

        /// <summary>
        /// Type and Allow are the enum values cast to int, and both are fixed once the object is
        /// constructed.
        /// </summary>
        public int Type
        {
            get { return (int)PermissionType; }
        }

        public int Allow
        {
            get { return (int)Setting; }
        }
    }
}
