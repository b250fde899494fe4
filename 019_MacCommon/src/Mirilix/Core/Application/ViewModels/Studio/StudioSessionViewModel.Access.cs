/*
 * Builds the attendee access view model from the current session and wires its commands to it.
 * Allow and Deny only rewrite the selected entry's status in a local list, and Add opens an
 * invitation dialog whose addresses are appended as Allowed. Nothing reaches the server until the
 * update command pushes the restriction flag and every non-pending status. The user list is loaded
 * asynchronously after the model has been returned. A LegacyStudioException is swallowed while
 * loading and shown as a message while updating or inviting.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Who may join a restricted session (the attendee access dialog and the settings' attendee
    /// page), and invitations: the host allows or denies the users the session knows and adds
    /// others by e-mail address; the changes go to the server when the dialog is confirmed.
    /// </summary>
    public partial class StudioSessionViewModel
    {
        AttendeeAccessViewModel CreateAttendeeAccessViewModel()
        {
            // Captured once, so every command and the load below act on the session that was open
            // when the dialog was built, even if _session changes later.
            var session = _session;
            var access = new AttendeeAccessViewModel(CreateSessionModel()) { RestrictAttendees = session.RestrictAttendees };
            var requery = new CommandRequery();
            // One requery is shared by every command, and it is raised on any property change, so
            // Allow and Deny turn on as soon as a user is selected.
            access.PropertyChanged += (s, e) => requery.Raise();
            access.AllowAccessCommand = new RelayCommand(o => SetAccess(access, SessionRestrictedStatus.Allowed), o => access.SelectedRestrictedUser != null, requery);
            access.DenyAccessCommand = new RelayCommand(o => SetAccess(access, SessionRestrictedStatus.Denied), o => access.SelectedRestrictedUser != null, requery);
            access.AddAttendeeCommand = new RelayCommand(o => AddAttendees(access), requery);
            // This is the same command instance, so adding by e-mail and adding an attendee open
            // the same dialog and share the same enablement.
            access.AddEmailCommand = access.AddAttendeeCommand;
            // Groups have no access of their own on the server: only users are allowed or denied.
            access.GroupCommand = new RelayCommand(o => { }, o => false);
            access.UpdateAttendeesCommand = new AsyncCommand(o => UpdateAttendees(session, access), requery);
            access.CopyInvitationCommand = new RelayCommand(o =>
            {
                AppKit.NSPasteboard.GeneralPasteboard.ClearContents();
                // The copied text is the session name followed by its ID in brackets, e.g. "Design
                // Review (123-456-789)".
                AppKit.NSPasteboard.GeneralPasteboard.SetStringForType(session.Name + " (" + session.ID + ")", AppKit.NSPasteboard.NSStringType);
            }, requery);
            // This call is not awaited. The model is returned at once, and the user list fills in
            // when the server answers.
            LoadRestrictedUsers(session, access);
            return access;
        }

        async void LoadRestrictedUsers(StudioSession pSession, AttendeeAccessViewModel pAccess)
        {
            try
            {
                // On a LegacyStudioException the list is left as it was and no message is shown.
                var users = await pSession.GetRestrictedUsers();
                // The whole list is replaced on the main thread, because bound UI reacts to the
                // assignment.
                OnMain(() => pAccess.RestrictedUserList = users);
            }
            catch (LegacyStudioException)
            {
            }
        }

        static void SetAccess(AttendeeAccessViewModel pAccess, SessionRestrictedStatus pStatus)
        {
            var user = pAccess.SelectedRestrictedUser;
            if (user != null)
            {
                // A new entry is built instead of changing the selected one. The name and e-mail
                // are kept and only the status changes.
                var changed = new SessionRestrictedUser(user.Value.Name, user.Value.Email, pStatus);
                // Every entry whose e-mail matches exactly (case-sensitive ==) is replaced. A new
                // list is assigned so that the setter reports the change.
                pAccess.RestrictedUserList = pAccess.RestrictedUserList.Select(u => u.Email == changed.Email ? changed : u).ToList();
                // The new entry is reselected so the selection follows it and Allow and Deny stay
                // enabled.
                pAccess.SelectedRestrictedUser = changed;
            }
        }

        /// <summary>
        /// The invitation dialog asks for the e-mail addresses, which join the list allowed in.
        /// </summary>
        void AddAttendees(AttendeeAccessViewModel pAccess)
        {
            var invitation = new AttendeeInvitationViewModel();
            invitation.InviteCommand = new RelayCommand(o => pAccess.RestrictedUserList = pAccess.RestrictedUserList.Concat(Emails(invitation.Emails)
                .Where(e => !pAccess.RestrictedUserList.Any(u => string.Equals(u.Email, e, StringComparison.OrdinalIgnoreCase)))
                .Select(e => new SessionRestrictedUser(e, e, SessionRestrictedStatus.Allowed))).ToList());
            // With no dialog service, nothing is shown and the list stays unchanged.
            _dialogService?.PresentAttendeeInvitationDialog(invitation);
        }

        static string[] Emails(string pEmails)
        {
            return (pEmails ?? string.Empty).Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        async Task UpdateAttendees(StudioSession pSession, AttendeeAccessViewModel pAccess)
        {
            try
            {
                // The restriction flag is sent only when it was toggled in the dialog.
                if (pAccess.RestrictAttendees != pSession.RestrictAttendees)
                {
                    await pSession.SetRestricted(pAccess.RestrictAttendees);
                }
                // Pending entries are skipped. Each remaining user gets one call in list order,
                // and any status other than Allowed sends false.
                foreach (var user in pAccess.RestrictedUserList.Where(u => u.RestrictedStatus != SessionRestrictedStatus.Pending))
                {
                    await pSession.SetAccess(user.Email, user.RestrictedStatus == SessionRestrictedStatus.Allowed);
                }
            }
            catch (LegacyStudioException ex)
            {
                // The first failure ends the loop: calls already made stay applied, and the
                // remaining users are not sent.
                await PresentMessage(ex.Message);
            }
        }

        /// <summary>
        /// Invite Attendees: the invitation goes to the e-mail addresses typed in.
        /// </summary>
        async Task Invite(StudioSession pSession, AttendeeInvitationViewModel pInvitation)
        {
            try
            {
                // The typed text is passed whole, without being split, and the second argument is
                // null.
                await pSession.Invite(pInvitation.Emails, null);
            }
            catch (LegacyStudioException ex)
            {
                await PresentMessage(ex.Message);
            }
        }

        Task PresentMessage(string pMessage)
        {
            var dialogs = _dialogService as global::Mac.Common.StudioDialogService;
            // Only the Mac StudioDialogService can show the message. With any other service, or
            // none, a completed task is returned and the message is dropped.
            return dialogs != null ? dialogs.PresentMessage(pMessage) : Task.CompletedTask;
        }
    }
}
