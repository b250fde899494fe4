using System;
using System.Collections.Generic;
using System.Windows.Input;
using Mirilix.Core.Application.API.Studio.Models;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Who may join a restricted session: the attendees with their access, the one selected, and
    /// the commands that allow, deny, invite and update them.
    /// </summary>
    public class AttendeeAccessViewModel : AStudioDialogViewModel, IDisposable
    {
        List<SessionRestrictedUser> _restrictedUserList = new List<SessionRestrictedUser>();
        bool _restrictAttendees;
        SessionRestrictedUser? _selectedRestrictedUser;

        public AttendeeAccessViewModel(IStudioItemModel pModel)
        {
            Model = pModel;
        }

        public IStudioItemModel Model { get; private set; }

        public bool RestrictAttendees
        {
            get { return _restrictAttendees; }
            set { SetValue(ref _restrictAttendees, value); }
        }

        public List<SessionRestrictedUser> RestrictedUserList
        {
            get { return _restrictedUserList; }
            set { SetValue(ref _restrictedUserList, value); }
        }

        public SessionRestrictedUser? SelectedRestrictedUser
        {
            get { return _selectedRestrictedUser; }
            set { SetValue(ref _selectedRestrictedUser, value); }
        }

        public ICommand AllowAccessCommand { get; set; }

        public ICommand DenyAccessCommand { get; set; }

        public ICommand AddAttendeeCommand { get; set; }

        public ICommand AddEmailCommand { get; set; }

        public ICommand GroupCommand { get; set; }

        public ICommand UpdateAttendeesCommand { get; set; }

        public ICommand CopyInvitationCommand { get; set; }

        /// <summary>
        /// Called when the dialog closes: the selection is dropped, so no command acts on it.
        /// </summary>
        public void Dispose()
        {
            SelectedRestrictedUser = null;
        }
    }
}
