using System.Collections.Generic;
using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A permissions page of the settings: the users and groups, the one selected, its rights
    /// and the settings a right can take. Selecting another entry is followed by its rights in
    /// PermissionList; SetPermissionCommand takes a SetPermissionArg of T.
    /// </summary>
    public abstract class ASessionSettingsPermissionsViewModel<T> : AStudioDialogViewModel
    {
        List<Group> _groupList = new List<Group>();
        Group _selectedGroup;
        List<IPermissionModel> _permissionList = new List<IPermissionModel>();
        List<T> _availablePermissionChoices = new List<T>();

        public List<Group> GroupList
        {
            get { return _groupList; }
            set { SetValue(ref _groupList, value); }
        }

        public Group SelectedGroup
        {
            get { return _selectedGroup; }
            set { SetValue(ref _selectedGroup, value); }
        }

        public List<IPermissionModel> PermissionList
        {
            get { return _permissionList; }
            set { SetValue(ref _permissionList, value); }
        }

        public List<T> AvailablePermissionChoices
        {
            get { return _availablePermissionChoices; }
            set { SetValue(ref _availablePermissionChoices, value); }
        }

        public ICommand AddUserGroupCommand { get; set; }

        public ICommand RemoveUserGroupCommand { get; set; }

        public ICommand GroupManagerCommand { get; set; }

        public ICommand SetPermissionCommand { get; set; }
    }
}
