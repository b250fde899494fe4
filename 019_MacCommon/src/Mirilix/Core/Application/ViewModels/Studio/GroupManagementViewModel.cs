using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Managing user groups: the group names, the members of the selected group, and the
    /// commands that add, rename and delete groups and add or remove members.
    /// </summary>
    public class GroupManagementViewModel : AStudioDialogViewModel, IDisposable
    {
        List<string> _groupList = new List<string>();
        List<string> _groupMemberList = new List<string>();
        string _selectedGroup;
        string _selectedUser;

        public List<string> GroupList
        {
            get { return _groupList; }
            set { SetValue(ref _groupList, value); }
        }

        public List<string> GroupMemberList
        {
            get { return _groupMemberList; }
            set { SetValue(ref _groupMemberList, value); }
        }

        public string SelectedGroup
        {
            get { return _selectedGroup; }
            set { SetValue(ref _selectedGroup, value); }
        }

        public string SelectedUser
        {
            get { return _selectedUser; }
            set { SetValue(ref _selectedUser, value); }
        }

        public ICommand AddNewGroupCommand { get; set; }

        public ICommand RenameGroupCommand { get; set; }

        public ICommand DeleteGroupCommand { get; set; }

        public ICommand AddUserToGroupCommand { get; set; }

        public ICommand RemoveUserFromGroupCommand { get; set; }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Called when the dialog closes: the selections are dropped.
        /// </summary>
        public void Dispose()
        {
            _selectedGroup = null;
            _selectedUser = null;
        }
    }
}
