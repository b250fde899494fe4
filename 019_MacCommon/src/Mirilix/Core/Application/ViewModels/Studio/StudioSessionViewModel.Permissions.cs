/*
 * Builds the Permissions page of the session settings dialog and sets what the dialog's Apply and
 * OK buttons do. The page lists each attendee other than the signed-in user as a user group named
 * by e-mail address. Selecting one loads that user's rights from the session and shows each of the
 * six listed rights as Allow or Deny. Setting a right needs full control and goes straight to the
 * session. The page reloads afterwards, whether the call succeeded or failed with a
 * LegacyStudioException, which is shown as a message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.Client.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The session settings' Permissions page: the other attendees (by e-mail address), the rights
    /// of the one selected, and setting a right, which a user with full control does on the server
    /// at once.
    /// </summary>
    public partial class StudioSessionViewModel
    {
        /// <summary>
        /// The rights the Permissions page lists, by the names the page shows them under.
        /// </summary>
        static readonly SessionPermissionType[] s_settingsRights =
        {
            SessionPermissionType.AddToSession, SessionPermissionType.AnnotateAndModify, SessionPermissionType.ControlAnnotations,
            SessionPermissionType.ControlAnnotationsLimited, SessionPermissionType.PrintDocument, SessionPermissionType.SaveDocumentToDesk
        };

        /// <summary>
        /// Rights are set as they are chosen, so there is nothing to apply; OK sends the attendee
        /// access page's changes and closes the dialog.
        /// </summary>
        SessionSettingsViewModel CreateSettingsViewModel(SessionSettingsViewModel pSettings)
        {
            pSettings.ApplyCommand = new RelayCommand(o => { }, o => false);
            pSettings.OkCommand = new RelayCommand(o =>
            {
                // The attendee access page may be absent, so its changes are sent only when it
                // exists. The dialog is dismissed only when the dialog service is the Mac
                // StudioDialogService.
                pSettings.AttendeeAccessViewModel?.UpdateAttendeesCommand.Execute(null);
                (_dialogService as global::Mac.Common.StudioDialogService)?.DismissSessionSettingsDialog();
            });
            return pSettings;
        }

        SessionSettingsUserPermissionsViewModel CreatePermissionsViewModel()
        {
            // ToList builds the group list at once, so the page keeps the attendees as they were
            // when it opened; later attendee changes do not reach it.
            var session = _session;
            var permissions = new SessionSettingsUserPermissionsViewModel
            {
                GroupList = _sessionAttendeesList.Where(a => a.UserID != session.UserID).Select(a => new Group(a.Email, GroupTypeEnum.User)).ToList(),
                AvailablePermissionChoices = new List<RESTPermissionSetting> { RESTPermissionSetting.Allow, RESTPermissionSetting.Deny }
            };
            // Only a change of SelectedGroup triggers a load; no other property of the page
            // reloads the rights.
            permissions.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(permissions.SelectedGroup))
                {
                    LoadPermissions(permissions);
                }
            };
            // The attendees are the users whose rights are set: none is added or removed here.
            permissions.AddUserGroupCommand = new RelayCommand(o => { }, o => false);
            permissions.RemoveUserGroupCommand = new RelayCommand(o => { }, o => false);
            permissions.GroupManagerCommand = new RelayCommand(o => { }, o => false);
            // Full control is required through HasPermission, which also demands a session.
            // Because _requery is raised when MyPermissions changes, the command re-evaluates when
            // the user's rights change.
            permissions.SetPermissionCommand = new AsyncCommand(o => SetPermission(permissions, o as SetPermissionArg<RESTPermissionSetting>),
                o => o is SetPermissionArg<RESTPermissionSetting> && permissions.SelectedGroup != null && HasPermission(SessionPermissionType.FullControl), _requery);
            return permissions;
        }

        async Task SetPermission(SessionSettingsUserPermissionsViewModel pPermissions, SetPermissionArg<RESTPermissionSetting> pArg)
        {
            var user = pPermissions.SelectedGroup;
            // The session may have been left between the command's check and this call, so
            // InSession is checked again.
            if (pArg == null || user == null || !InSession)
            {
                return;
            }
            try
            {
                // The right is sent as a boolean: Allow gives true, and any other choice gives
                // false. For example, Deny for PrintDocument sends false.
                await _session.SetPermission(user.Name, (SessionPermissionType)pArg.Type, pArg.Permission == RESTPermissionSetting.Allow);
            }
            catch (LegacyStudioException ex)
            {
                var dialogs = _dialogService as global::Mac.Common.StudioDialogService;
                if (dialogs != null)
                {
                    await dialogs.PresentMessage(ex.Message);
                }
            }
            // Reloading makes the rows show what the session reports rather than what was clicked.
            LoadPermissions(pPermissions);
        }

        async void LoadPermissions(SessionSettingsUserPermissionsViewModel pPermissions)
        {
            var user = pPermissions.SelectedGroup;
            var session = _session;
            if (user == null || session == null)
            {
                // With no selection or no session, the list is emptied at once instead of being
                // left showing the previous user.
                pPermissions.PermissionList = new List<IPermissionModel>();
                return;
            }
            try
            {
                var rights = await session.GetPermissions(user.Name);
                OnMain(() =>
                {
                    // If another attendee was selected while the request was out, this result is
                    // dropped so it cannot overwrite the newer one.
                    if (pPermissions.SelectedGroup == user)
                    {
                        // A right shows Allow when the returned rights contain it, and Deny
                        // otherwise. For example, rights {PrintDocument} give Allow for
                        // PrintDocument and Deny for the other five.
                        pPermissions.PermissionList = s_settingsRights.Select(r => (IPermissionModel)new SessionPermissionModel(new SessionPermission(r),
                            rights.Contains(r) ? RESTPermissionSetting.Allow : RESTPermissionSetting.Deny)).ToList();
                    }
                });
            }
            catch (LegacyStudioException)
            {
            }
        }
    }
}
